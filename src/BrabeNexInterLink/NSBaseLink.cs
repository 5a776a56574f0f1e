/*
 * Implements ILABProvider as a test sender that replays files from a data folder as if they came
 * from lab equipment. Start calls Install, which sets the working folder to the executable's
 * directory, creates a fresh DataTrans and takes the LABProvider passed in DataObject. It then
 * starts a timer whose callback fills that one shared DataTrans and raises EquipmentReceive once
 * per translation, then EquipmentTickAlive, then EquipmentReceiveFile for a PDF. The events carry
 * null arguments, so handlers read the filled data through Trans. SendMessage only dumps outgoing
 * bytes into a logs folder when one exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenmeZa;
using NordeTra;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace BrabeNexInterLink
{
    public class NSBaseLink : ILABProvider
    {
        private string _alias = string.Empty;
        private string _labEquipmentName = string.Empty;
        private string _login = string.Empty;
        private string _password = string.Empty;
        private string _url = string.Empty;
        /// <summary>
        /// Set to false at the start of Start and never reset; getRunIsNeverCalled reports it.
        /// </summary>
        private bool runIsNeverCalled = true;
        /// <summary>
        /// Install casts this to LABProvider: null means no provider, and any other type makes the
        /// cast throw.
        /// </summary>
        private object _dataObject;
        /// <summary>
        /// Holds the executable directory once Install runs; the logs and data subfolders are
        /// looked up under it.
        /// </summary>
        private string _folder = string.Empty;
        /// <summary>
        /// Translations copied from the provider by Start; each tick runs every one of them on the
        /// same input bytes.
        /// </summary>
        private List<OnDoTranslate> translates = new List<OnDoTranslate>();
        /// <summary>
        /// One DataTrans shared by all events; Install replaces it, and each tick overwrites its
        /// fields before raising an event.
        /// </summary>
        private DataTrans _trans;

        public object DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; }
        }

        public string Alias
        {
            get { return _alias; }
            set { _alias = value; }
        }

        public string LabEquipmentName
        {
            get { return _labEquipmentName; }
            set { _labEquipmentName = value; }
        }

        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        public DataTrans Trans
        {
            get { return _trans; }
            set { _trans = value; }
        }
        public bool getRunIsNeverCalled() { 
            return this.runIsNeverCalled;
        }

        #region ILABProvider Members

        public void Setup(ILABProvider p)
        {
            return;
        }

        /// <summary>
        /// Writes the bytes to a new file named after the plugin and a fresh GUID, but only when a
        /// logs folder exists; otherwise they are dropped, and true is returned in both cases.
        /// Before Install, _folder is empty and the check is made against \logs\ alone.
        /// </summary>
        public bool SendMessage(byte[] bytes)
        {
            if (Directory.Exists(_folder + "\\logs\\"))
            {
                using (FileStream fs = new FileStream(_folder + String.Format(@"\logs\To_{0}_{1}.log", GetPluginName() , Guid.NewGuid() ), FileMode.OpenOrCreate))
                {
                    fs.Write(bytes, 0, bytes.Length);
                }
            }
            return true;
        }

        public int LicenseType()
        {
            return 0;
        }

        /// <summary>
        /// Runs the installation for this assembly and discards the provider it returns.
        /// </summary>
        public bool Install()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Install(asm);
            return true;
        }

        /// <summary>
        /// The working folder is always the executable's directory, while the Data folder passed to
        /// CreateClass.Create comes from the provider's BasePath when a provider is set. Each call
        /// replaces _trans, so a handler holding the old DataTrans no longer sees updates.
        /// </summary>
        private LABProvider Install(Assembly asm)
        {
            // Combining with an empty string leaves the directory unchanged.
            string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"");
            Console.WriteLine("Start: {0}", asm.FullName);
            _folder = path;
            _trans = new DataTrans();
            LABProvider p = (LABProvider)DataObject;
            if (p != null)
            {
                path = p.BasePath;
            }
            CreateClass.Create(path + "\\Data" , asm);

            return p;
        }

        public void Hide(bool show)
        {
        }

        public bool StartExe()
        {
            Start();
            return true;
        }

        /// <summary>
        /// Install must run before the timer starts so that _folder and _trans are set. Each call
        /// appends the provider's translations again and creates a new timer.
        /// </summary>
        public bool Start()
        {
            runIsNeverCalled = false;
            Assembly asm = Assembly.GetExecutingAssembly();
            // p is null when no provider is attached; there are then no translations to add.
            LABProvider p = Install(asm);

            System.Threading.TimerCallback f = new System.Threading.TimerCallback(DoSomethingForTest);
            // The first tick comes after one second, then every 20 seconds.
            stateTimer = new System.Threading.Timer(f, null, 1000, 20000);
            if (p != null)
            {
                foreach (OnDoTranslate doc in p.TranslateDocs)
                {
                    translates.Add(doc);
                }
            }
            return true;
        }

        /// <summary>
        /// Kept in a field so the running timer stays referenced and keeps firing.
        /// </summary>
        private System.Threading.Timer stateTimer;

        /// <summary>
        /// Round-robin position in the rec_*.xml list, kept per instance.
        /// </summary>
        private int idx = 0;
        /// <summary>
        /// Static, so the PDF position is shared by all instances.
        /// </summary>
        private static int idxPDFFileNo = 0;
        private Random rnd = new Random();

        /// <summary>
        /// Cleared by any failure in the XML pass; once false, later ticks raise no events at all.
        /// </summary>
        private bool CanTest = true;

        /// <summary>
        /// Used for test, send dummy message every 20 sec
        /// </summary>
        /// <param name="stateInfo"></param>
        public void DoSomethingForTest(Object stateInfo)
        {
            Console.WriteLine("Process tick:{0}", this.GetType());
            // Runs on a thread-pool thread from the timer. Nothing happens unless EquipmentReceive
            // has a subscriber, and the tick-alive and PDF events sit behind the same check.
            if (EquipmentReceive != null && CanTest)
            {
                UTF8Encoding encoding = new UTF8Encoding();
                _trans.TimeStamp = DateTime.Now;
                // Random.Next excludes its upper bound, so this yields one character with code 65
                // to 88; a translation with a non-empty SubPath replaces it.
                _trans.SubPath = String.Format("{0}" , Convert.ToChar(rnd.Next(65, 89)));
                _trans.FileName = String.Format("{0}.xml", DateTime.Now.Ticks);
                // Fallback payload stamped with the current ticks; it is used only when the chosen
                // file cannot be read.
                byte[] bt = encoding.GetBytes(String.Format("<?xml version='1.0'?><xml> hej med dig {0}</xml>".Replace('\'', '"'), DateTime.Now.Ticks));
                try
                {
                    // Throws when the data folder is missing, which lands in the outer catch and
                    // stops testing. With no matching files, nothing is sent to EquipmentReceive
                    // on this tick.
                    string[] files = Directory.GetFiles(_folder + "\\data\\", "rec_*.xml");
                    if (files.Length != 0)
                    {
                        // Wraps around, including when files were removed: with 3 files idx runs
                        // 0, 1, 2, and the fourth tick reads index 0 again.
                        if (idx >= files.Length) idx = 0;
                        string FileName = files[idx];
                        idx++;
                        Console.WriteLine("TreadFile:{0}", FileName);
                        try
                        {
                            using (FileStream fs = new FileStream(FileName, FileMode.Open))
                            {
                                bt = new byte[fs.Length];
                                fs.Read(bt, 0, (int)fs.Length);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("DoSome: {0}, {1}", GetType(), e.ToString());
                        }
                        // Each translation gets the same raw bytes and raises its own
                        // EquipmentReceive with a new file name; a failing translation shows a
                        // message box and the loop moves on to the next.
                        foreach (OnDoTranslate doc in translates)
                        {
                            try
                            {
                                _trans.Bytes = doc.Process(bt);
                                _trans.requisitionid = doc.requisitionid;
                                _trans.FileExtension = doc.FileExtension;
                                _trans.FileName = "BaseLink_" + Guid.NewGuid().ToString();
                                if (doc.SubPath.Length != 0) _trans.SubPath = doc.SubPath;
                                EquipmentReceive(this, null);
                            }
                            catch (Exception dotransError)
                            {
                                MessageBox.Show(dotransError.ToString(), "DoSomethingForTest");
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    CanTest = false;
                    MessageBox.Show(String.Format("{0}, {1} test is stopped" , e.Message, GetPluginName()),"DoTest");
                }
                // Raised even on the tick that has just cleared CanTest.
                if (EquipmentTickAlive != null) EquipmentTickAlive(this, null);
                // A stopped test (such as a missing data folder) sends no PDF either.
                if (EquipmentReceiveFile != null && CanTest)
                {
                    // Find pdf file.
                    string[] files = Directory.GetFiles(_folder + "\\data\\", "*.pdf");                    
                    if (files.Length != 0)
                    {
                        if (idxPDFFileNo >= files.Length) idxPDFFileNo = 0;
                        string FileName = files[idxPDFFileNo];
                        idxPDFFileNo++;
                        // The PDF is passed by its full path in FileName, with no bytes.
                        _trans.Bytes = null;
                        _trans.FileExtension = "PDF";
                        _trans.FileName = FileName;
                        _trans.SubPath = String.Empty;
                        EquipmentReceiveFile(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Send simulation to Lims.
        /// </summary>
        /// <returns></returns>
        public bool SendSimulation()
        {
            // Raises EquipmentReceive with whatever _trans currently holds; no new data is
            // produced. Returns false when nobody is subscribed.
            if (EquipmentReceive != null)
            {
                EquipmentReceive(this, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Dummy connect
        /// </summary>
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
            // A new PortInfo is built on every read.
            get { return new PortInfo() { LabEqAddress = "127.0.0.1", LabPort = 1270 }; }
        }

        public List<OnDoTranslate> DefaultTranslates
        {
            get
            {
                // Builds a new list on each read: one xml and one rtf translation, each with a
                // relative XSL path.
                List<OnDoTranslate> list = new List<OnDoTranslate>();
                OnDoTranslate doc = new OnDoTranslate();
                doc.FileExtension = "xml";
                doc.XSLFileName = "data\\VetvisionNativTest.xsl";
                list.Add(doc);

                doc = new OnDoTranslate();
                doc.FileExtension = "rtf";
                doc.XSLFileName = @"data\DocumentNativTest.xsl";
                list.Add(doc);

                return list;
            }
        }

        public string GetAliasName()
        {
            return "BaseLink";
        }

        /// <summary>
        /// Also used in the log file names and in the message shown when testing stops.
        /// </summary>
        public string GetPluginName()
        {
            return "BaseLink";
        }

        public string GetPluginDescription()
        {
            return "Test sender";
        }

        public event EquipmentEvent EquipmentReceive;

        public int ObjectStatus
        {
            // Always reports 1.
            get { return 1; }
        }

        public event EquipmentEvent EquipmentTickAlive;

        public event EquipmentEvent EquipmentReceiveFile;

        #endregion

    }
}
