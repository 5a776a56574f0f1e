/*
 * Provides a plugin with no listener or translates that only prepares its data folder when
 * started. Start runs Install, which creates the shared DataTrans and the Data folder under the
 * provider's BasePath or the executable directory. Start returns true even when that setup fails.
 * DoSomethingForTest raises EquipmentTickAlive, and SendSimulation raises EquipmentReceive with
 * null arguments when either event has subscribers. SendMessage, Stop and ReConnect do nothing and
 * return true.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenmeZa;
using NordeTra;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using ServerLibrary;
using System.Net.Mail;
using HL7ECSLib;
using System.Xml.Serialization;

namespace BrabeNexInterLink
{
    public class SOLRENEXVersion : ILABProvider
    {

        #region ILABProvider Members
        object _dataObject = null;
        public object DataObject
        {
            get
            {
                return _dataObject;
            }
            set
            {
                _dataObject = value;
            }
        }


        string _alias = string.Empty;
        public string Alias
        {
            get
            {
                return _alias;
            }
            set
            {
                _alias = value;
            }
        }

        string _labEquipmentName = string.Empty;
        public string LabEquipmentName
        {
            get
            {
                return _labEquipmentName;
            }
            set
            {
                _labEquipmentName = value;
            }
        }

        string _login = string.Empty;
        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                _login = value;
            }
        }

        string _password = string.Empty;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }


        string _url = string.Empty;
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        DataTrans _trans = null;
        public DataTrans Trans { get => _trans; set => _trans = value; }

        /// <summary>
        /// Cleared by Start, so getRunIsNeverCalled tells whether Start has run.
        /// </summary>
        bool runIsNeverCalled = true;
        public bool getRunIsNeverCalled()
        {
            return runIsNeverCalled;
        }

        System.Threading.Timer stateTimer = null;

        public void Setup(ILABProvider p)
        {
        }
        string _folder = string.Empty;

        /// <summary>
        /// Outgoing bytes are discarded, and the result is always true.
        /// </summary>
        public bool SendMessage(byte[] bytes)
        {
            
            return true;
        }


        /// <summary>
        /// Per the comment above, 0 marks a demo license.
        /// </summary>
        public int LicenseType()
        {
            //0 = Demo, 1 = Full
            int result = 0;
            return result;
        }

        /// <summary>
        /// Passes on the result of setup, so a failure in setup shows up as false.
        /// </summary>
        public bool Install()
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            return Install(asm);
        }

        /// <summary>
        /// Returns false when setup throws; the failure is written to the console.
        /// </summary>
        private bool Install(Assembly asm)
        {
            string exe = Application.ExecutablePath;

            // The executable directory is the default root; a provider's BasePath replaces it
            // below.
            string folder = Path.Combine(Path.GetDirectoryName(exe), @"");
            _folder = folder;
            Console.WriteLine("Install: {0}, {1}, {2}", DateTime.Now, this.GetType(), asm.FullName);

            try
            {
                //Create Settings here
                _trans = new DataTrans();

                // A null DataObject keeps the executable directory as the root instead of failing.
                LABProvider p = (LABProvider)DataObject;
                if (p != null)
                {
                    folder = p.BasePath;
                }

                CreateClass.Create(folder + @"\Data"
                , asm
                );
            }
            catch (Exception ex)
            {
                // Only the message is printed, and the exception does not propagate to the caller.
                Console.WriteLine("Error: {0}, {1}", this.GetType(), ex.Message);
                return false;
            }

            return true;
            
        }

        public void Hide(bool show)
        {
        }

        public bool StartExe()
        {
            this.Start();

            return true;
        }

        public event EquipmentEvent EquipmentReceive;
        public event EquipmentEvent EquipmentTickAlive;
        public event EquipmentEvent EquipmentReceiveFile;

        /// <summary>
        /// The Install result is not checked, so a failed setup is printed but Start still reports
        /// true.
        /// </summary>
        public bool Start()
        {
            runIsNeverCalled = false;

            Assembly asm = Assembly.GetExecutingAssembly();

            //Install
            Install(asm);

            Console.WriteLine("Start: {0}, {1}, {2}", DateTime.Now, this.GetType(), asm.FullName);
            
            return true;

        }


        /// <summary>
        /// Raises EquipmentTickAlive with null arguments when there is a subscriber, after printing
        /// a tick line.
        /// </summary>
        public void DoSomethingForTest(object stateInfo)
        {
            Console.WriteLine("Process tick:{0}", this.GetType());

            if (EquipmentTickAlive != null)
            {
                EquipmentTickAlive(this, null);
            }
        }

        public bool SendSimulation()
        {
            if (EquipmentReceive != null)
            {
                EquipmentReceive(this, null);
                return true;
            }
            return false;
        }


        List<OnDoTranslate> translates = new List<OnDoTranslate>();
        Random rnd = new Random();

        public bool ReConnect()
        {
            return true;
        }

        public bool Stop()
        {
            return true;
        }

        public PortInfo DefaultPortInfo
        {
            get
            {
                PortInfo port = new PortInfo();
                port.LabEqAddress = "localhost";
                port.LabPort = 7012;
                return port;
            }
        }

        /// <summary>
        /// No translates are supplied, so this plugin produces no documents by default.
        /// </summary>
        public List<OnDoTranslate> DefaultTranslates
        {
            get
            {

                return new List<OnDoTranslate>();
            }
        }

        public string GetAliasName()
        {
            return "SOLRENEXVersion";
        }

        public string GetPluginName()
        {
            return "SOLRENEXVersion";
        }

        public string GetPluginDescription()
        {
            return "SOLRENEX Version manager";
        }

        #endregion

        #region PlugInterface Members
        public int ObjectStatus
        {
            get
            {
                return 1; //1 = Active, 0 = Deactive
            }
        }

        int idx = 0;
        bool CanTest = true;

        #endregion
    }
}
