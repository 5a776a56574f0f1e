/*
 * Acts as a lab-equipment provider that runs a windowed worker on its own STA thread and turns
 * each text message it reports into one translated payload per configured translation. StartExe
 * checks a COM ProgID, runs Install to extract embedded resources and create a fresh DataTrans,
 * copies the provider's TranslateDocs, starts Program.Run and waits for Program.instance before
 * attaching handlers. instance_OnData passes the text to TreadDataFromEq, which fills the shared
 * _trans and raises EquipmentReceive with null arguments. Subscribers must therefore read Trans
 * during the event, before the next translation overwrites it. Start is a separate path that
 * attaches no handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NS_PIMA_Idexx;
using ZenmeZa;
using NordeTra;
using Logger = NSIdexxInterLink.Logger;

namespace BrabeNexInterLink
{
    [Serializable]
    public class NSIdexx : ILABProvider
    {
        #region ILABProvider Members

        private string _labEquipmentName = string.Empty;
        private string _login = string.Empty;
        private string _password = string.Empty;
        private string _url = string.Empty;
        /// <summary>
        /// Starts true and is cleared only by Start; StartExe leaves it unchanged.
        /// getRunIsNeverCalled reports it.
        /// </summary>
        private bool runIsNeverCalled = true;

        /// <summary>
        /// One DataTrans shared by every event this class raises. Install and Start replace it, and
        /// each handler overwrites its fields before raising an event.
        /// </summary>
        private DataTrans _trans;
        /// <summary>
        /// Cast to LABProvider by Install and Start. It supplies BasePath for resource extraction
        /// and, in StartExe, the TranslateDocs list.
        /// </summary>
        public object DataObject { get; set; }
        public string Alias { get; set; }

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

        public bool getRunIsNeverCalled()
        {
            return runIsNeverCalled;
        }

        public void Setup(ILABProvider p)
        {
        }

        /// <summary>
        /// Forwards the bytes to Program.instance under the "WR" tag. When a logs folder exists
        /// under _folder, it also writes them to To_&lt;plugin name&gt;_&lt;new GUID&gt;.log, one
        /// file per call. The result is true in every case.
        /// </summary>
        public bool SendMessage(byte[] bytes)
        {
            Logger.Default.Information("[NSIdexx.SendMessage]");
            Program.instance.SendMessageToEQ("WR", bytes);
            if (Directory.Exists(_folder + @"\logs\"))
            {
                using (FileStream fs = new FileStream(_folder + string.Format(@"\logs\To_{0}_{1}.log", GetPluginName(), Guid.NewGuid()), FileMode.OpenOrCreate))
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

        #endregion

        /// <summary>
        /// Executable directory, set by Install. Log files go here even when the provider's
        /// BasePath moves the Data folder elsewhere. It stays empty until Install runs, and an
        /// empty value makes the log paths start at the drive root.
        /// </summary>
        private string _folder = string.Empty;

        /// <summary>
        /// Runs the same extraction as StartExe without starting any thread, and reports false in
        /// every case.
        /// </summary>
        public bool Install()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Install(asm);
            return false;
        }

        /// <summary>
        /// Order matters: _folder is fixed to the executable directory before basepath may be
        /// replaced by the provider's BasePath, so only the Data extraction follows BasePath. A new
        /// DataTrans replaces any earlier one. The cast provider, possibly null, is returned for
        /// the caller to read.
        /// </summary>
        private LABProvider Install(Assembly asm)
        {
            // Combining with an empty string returns the directory unchanged.
            string basepath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "");
            Logger.Default.Information("Install: {0}, {1}, {2}", new object[] { DateTime.Now, GetType(), asm.FullName });
            Console.WriteLine("Install: {0}, {1}, {2}", DateTime.Now, GetType(), asm.FullName);
            _folder = basepath;


            LABProvider p = (LABProvider) DataObject;
            if (p != null) 
            {
                basepath = p.BasePath;
            }
            _trans = new DataTrans();
            CreateClass.Create(basepath + "\\Data", asm);
            return p;
        }

        /// <summary>
        /// Sets the form's Visible to the argument, so true shows it. Off the form's thread the
        /// change is marshalled with Invoke; on that thread VISNU is called instead.
        /// </summary>
        public void Hide(bool show)
        {
            if (Program.instance.InvokeRequired)
            {
                Program.instance.Invoke(new MethodInvoker(delegate { Program.instance.Visible = show; }));
            }
            else
            {
                Program.instance.VISNU(show);
            }
        }

        #region UpdateThread Members

        public event EventHandler OnData;
        private Thread th;
        /// <summary>
        /// Cancelling every close request keeps the form alive; Stop detaches this handler before
        /// calling CloseNow.
        /// </summary>
        private void instance_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
        }


        /// <summary>
        /// Prints the current AppDomain's friendly name, or "defaultDomain" when that name equals
        /// the domain's application name.
        /// </summary>
        public void MyCallBack()
        {
            string name = AppDomain.CurrentDomain.FriendlyName;

            if (name == AppDomain.CurrentDomain.SetupInformation.ApplicationName)
                name = "defaultDomain";

            Console.WriteLine("PING! from " + name);
        }

        /// <summary>
        /// Last status code seen, read by ObjectStatus. Status events update it only on change,
        /// while connect and disconnect copy it straight from Program.instance.
        /// </summary>
        private int AppStatus = 0;

        /// <summary>
        /// Returns false when the COM check fails or anything throws, and true once the worker runs
        /// and every handler is attached.
        /// </summary>
        public bool StartExe()
        {
            Logger.Default.Information("[NSIdexx.StartExe]");
            try
            {

                if (!isIdexxPresent())
                {
                    Logger.Default.Information("[NSIdexx.StartExe] - Idexx not present");
                    return false;
                }
                Assembly asm = Assembly.GetExecutingAssembly();
                Console.WriteLine("Start: {0}, {1}, {2}", DateTime.Now, GetType(), asm.FullName);
                // When DataObject is null, Install returns null, the TranslateDocs read throws,
                // and the catch returns false.
                NordeTra.LABProvider p = Install(asm);
                foreach (OnDoTranslate t in p.TranslateDocs)
                {
                    translates.Add(t);
                }


                th = new Thread(Program.Run);

                // The apartment must be set before Start, because Windows Forms needs an STA
                // thread for its windows.
                th.TrySetApartmentState(ApartmentState.STA);
                {
                    ThreadParam param = new ThreadParam();
                    param.param2 = 1;
                    param.ID = p.ID;
                    // Attached before the thread starts, so it is already in place whenever the
                    // worker raises onInit.
                    param.onInit += new EventHandler(param_onInit);
                    th.Start(param);
                    // Polls every 70 ms until the worker has created Program.instance. There is no
                    // time limit, so StartExe blocks for as long as that takes.
                    while (Program.instance == null)
                    {
                        Thread.Sleep(70);
                        Console.Write(".");
                    }
                    // Handlers attach only after the instance exists, so events it raised before
                    // this point reach none of them.
                    Program.instance.FormClosing += new FormClosingEventHandler(instance_FormClosing);
                    Program.instance.OnData += new EventHandler(instance_OnData);
                    Program.instance.OnConnect += new EventHandler(instance_OnConnect);
                    Program.instance.OnDisconnect += new EventHandler(instance_OnDisconnect);
                    Program.instance.OnStatusChange += new EventHandler(instance_OnStatusChange);
                    Program.instance.OnDataFile += new EventHandler(instance_OnDataFile);
                    Console.WriteLine("ID={0}", Program.instance.ThisID);

                    // ThisID must parse as a GUID; any other text throws and StartExe returns
                    // false.
                    p.ID = new Guid(Program.instance.ThisID);
                    if (p.EnabledLog && Directory.Exists(_folder + @"\"))
                    {
                        // This StreamWriter overwrites the file, so the log keeps only the latest
                        // start time.
                        using (StreamWriter sw = new StreamWriter(_folder + @"\log_" + p.Name + ".log"))
                        {
                            sw.WriteLine("start at: {0}", DateTime.Now);
                        }
                    }
                    Logger.Default.Information("[NSIdexx.StartExe] - End");
                    Console.WriteLine("{0}, {1}, done", GetType().ToString(), "StartExe");
                    return true;

                }
            }
            catch (Exception ex)

            {
                Logger.Default.Error("[NSIdexx.StartExe] - Exception");
                TracerExtensions.Error(Logger.Default, ex);
                Console.WriteLine("StartExe error: {0}, {1}", GetType().ToString(), ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The sender carries the message text and must be a string. A failed cast or any other
        /// error is logged and the message is dropped.
        /// </summary>
        private void instance_OnData(object sender, EventArgs e)
        {
            try
            {
                Guid g = Guid.NewGuid();
                string fileprefix = g.ToString();
                string s = (string)sender;
                Logger.Default.Information("[NSIdexx.OnData] --");
                Logger.Default.Information(s);
                
                // UTF-8 can take several bytes per character: "abc" gives 3 bytes, while "å" alone
                // gives 2.
                byte[] buffer = new UTF8Encoding().GetBytes(string.Format("{0}", s));

                if (Directory.Exists(_folder + @"\logs\"))
                {
                    // Each message gets its own raw_<GUID>.txt file, headed by its byte count.
                    using (StreamWriter sw = new StreamWriter(_folder + string.Format(@"\logs\raw_{0}.txt", fileprefix)))
                    {
                        sw.WriteLine("Bytes: {0}", buffer.Length);
                        sw.Write(s);
                    }
                }
                TreadDataFromEq(buffer);
               
                Console.WriteLine("service instance_OnData");
                
            }
            catch (Exception ex)
            {
                Logger.Default.Error("[NSIdexx.OnData] - Exception");
                TracerExtensions.Error(Logger.Default, ex);
            }
        }

        /// <summary>
        /// Runs only when EquipmentReceiveFile has subscribers, with the file name as sender. Bytes
        /// is cleared, and the extension "PDF" is later reported by Trans as ".PDF".
        /// </summary>
        private void instance_OnDataFile(object sender, EventArgs e)
        {
            if (EquipmentReceiveFile != null)
            {
                string filename = (string) sender;
                Logger.Default.Information("[NSIdexx.OnDataFile] -- File: {0}", new object[] { filename });
                Console.WriteLine("{0}, recive file from qe: {1} ", GetType(), filename);
                _trans.Bytes = null;
                _trans.FileExtension = "PDF";
                _trans.FileName = filename;
                _trans.SubPath = string.Empty;
                EquipmentReceiveFile(this, null);
            }
        }


        /// <summary>
        /// Maps 1, 2 and 3 to fixed labels; every other value, including 0, maps to the fourth.
        /// </summary>
        private static string StatusToText(int status)
        {
            if (status == 1) return "Gul";
            else if (status == 2) return "Röd";
            else if (status == 3) return "Grön";
            return "Blå";
        }

        /// <summary>
        /// The sender is the boxed status code. Logging happens only on change, but
        /// EquipmentTickAlive fires on every status event, changed or not, and receives the
        /// original arguments.
        /// </summary>
        private void instance_OnStatusChange(object sender, EventArgs e)
        {
            int n = (int) sender;
            if (n != AppStatus)
            {
                AppStatus = n;
                Logger.Default.Information("[NS_PIMA_Idexx.OnStatusChange] -- (Actual change): {0}, IVLSID: {1}", new object[] { StatusToText(n), Program.instance.GetIVLSID() });
            }

            if (EquipmentTickAlive != null)
            {
                EquipmentTickAlive(this, e);
            }
        }

        /// <summary>
        /// Takes the status from the instance itself rather than from an event value, then logs it
        /// with the GetIVLSID value.
        /// </summary>
        private void instance_OnDisconnect(object sender, EventArgs e)
        {
            AppStatus = Program.instance.AppStatus;
            string ivlsid = Program.instance.GetIVLSID();
            Logger.Default.Information("[NS_PIMA_Idexx.OnDisconnect] - Status: {0}, IVLSID: {1}", new object[] { StatusToText(AppStatus), ivlsid });
        }

        /// <summary>
        /// Logs the GetIVLSID value, then copies the instance's status without logging it.
        /// </summary>
        private void instance_OnConnect(object sender, EventArgs e)
        {
            string ivlsid = Program.instance.GetIVLSID();
            Logger.Default.Information("[NS_PIMA_Idexx.OnConnect] -- IVLSID: " + ivlsid);
            AppStatus = Program.instance.AppStatus;
        }

        private void param_onInit(object sender, EventArgs e)
        {
            ThreadParam param = (ThreadParam) sender;
            Console.WriteLine("{0}, {1}", param.ID, param.param2);
        }

        #endregion

        #region Start Members

        private System.Threading.Timer stateTimer;
        /// <summary>
        /// GetTypeFromProgID with throwOnError true throws when the ProgID is not registered. That
        /// or any other exception is logged and yields false.
        /// </summary>
        private bool isIdexxPresent()
        {
            bool present = false;
            try
            {
                Type dcomType = Type.GetTypeFromProgID("IDEXXClient.Application", true);
                present = true;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("[NSIdexx.isIdexxPresent] - Exception");
                TracerExtensions.Error(Logger.Default, ex);
                Console.WriteLine("Idexx.Error: {0}, {1}", GetType(), ex.Message);
            }
            return present;
        }
        
        /// <summary>
        /// Unlike StartExe, this path clears runIsNeverCalled, leaves _folder and the translate
        /// list untouched, attaches no instance handlers and creates the DataTrans only after its
        /// thread starts. It returns false only when the COM check fails.
        /// </summary>
        public bool Start()
        {
            runIsNeverCalled = false;
            Logger.Default.Information("[NSIdexx.Start]");
            if (!isIdexxPresent())
            {
                Logger.Default.Information("[NSIdexx.Start] -- Idexx not present");
                return false;
            }
 
            string basepath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "");

            Assembly asm = Assembly.GetExecutingAssembly();

            Console.WriteLine("Start: {0}", asm.FullName);

            LABProvider p = (LABProvider)DataObject;
            if (p != null) 
            {
                basepath = p.BasePath;
            }
            
            CreateClass.Create(basepath + "\\Data", asm);
 
            // The thread is kept only in this local, so the th field is not set here.
            Thread th = new Thread(NSIdexxClass.Idexxv2Class.ThreadStart);
            th.TrySetApartmentState(ApartmentState.STA);
            th.Start();
            
            _trans = new DataTrans();
            Console.WriteLine("Startet");
            Logger.Default.Information("[NSIdexx.Start] - End");
            return true;
        }

        #endregion

        #region Test member

        private Random rnd = new Random();

        /// <summary>
        /// Test path matching the TimerCallback signature; it runs only when EquipmentReceive has
        /// subscribers. It raises OnData with the text as sender, then passes the same bytes
        /// through every translation.
        /// </summary>
        public void DoSomethingForTest(Object stateInfo)
        {
            Console.WriteLine("Process tick:{0}", GetType());
            Logger.Default.Information("[NSIdexx.DoSomethingForTest] -- Tick");
            if (EquipmentReceive != null)
            {
                //Create xml string and create Data.Trans

                UTF8Encoding encoder = new UTF8Encoding();


                _trans.TimeStamp = DateTime.Now;
                // Next(65, 89) excludes 89, so the subpath is one capital letter from A (65) to X
                // (88).
                _trans.SubPath = string.Format("{0}", Convert.ToChar(rnd.Next(65, 89)));
                _trans.FileName = string.Format("{0}.xml", DateTime.Now.Ticks);
                // Quotes are swapped before formatting, giving version="1.0". This generated
                // document is used only if the fixed data file below cannot be read.
                byte[] buffer = encoder.GetBytes(string.Format("<?xml version='1.0'?><xml> hej med dig {0}</xml>".Replace('\'', '"'), DateTime.Now.Ticks));

                try
                {
                    using (FileStream stm =
                        new FileStream(@"data\rec_e637e220-57da-43ef-b0b3-aa8cc7062f84.xml", FileMode.Open))
                    {
                        buffer = new byte[stm.Length];
                        stm.Read(buffer, 0, (int) stm.Length);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("DoSome. {0}", ex.ToString());
                }

                if (OnData != null)
                {
                    string d = encoder.GetString(buffer);
                    OnData(d, null);
                }

                TreadDataFromEq(buffer);
            }
        }

        /// <summary>
        /// Raises EquipmentReceive with whatever Trans already holds; DataTools fills Trans before
        /// calling it. Returns false when nothing subscribes.
        /// </summary>
        public bool SendSimulation()
        {
            if (EquipmentReceive != null)
            {
                EquipmentReceive(this, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs each translation in list order and raises EquipmentReceive once per success. The
        /// requisition id comes from the first translation that reports a non-empty one and is kept
        /// for the rest: with ids "R1" then "R2", both events carry "R1". SubPath changes only when
        /// a translation reports one; otherwise the previous value remains. A failure, including a
        /// null result from Process reaching the length log, is logged and the loop moves on
        /// without raising that event.
        /// </summary>
        void TreadDataFromEq(byte[] xml)
        {
            string requisitionid = string.Empty;
            foreach (OnDoTranslate t in translates)
            {
                try
                {
                    _trans.Bytes = t.Process(xml);
                    Logger.Default.Information(string.Format("[NSIdexx.TreadDataFromEq] -- translation got {0} bytes", _trans.Bytes.Length));
                    // t.requisitionid is read after Process because Process sets it while parsing
                    // the output.
                    if (requisitionid.Equals(string.Empty))
                        requisitionid = t.requisitionid;

                    _trans.requisitionid = requisitionid;
                    _trans.FileExtension = t.FileExtension;
                    // Each payload gets a new GUID name, replacing whatever name the caller set.
                    _trans.FileName = Guid.NewGuid().ToString();
                    if (t.SubPath.Length > 0)
                        _trans.SubPath = t.SubPath;

                    EquipmentReceive(this, null);
                }
                catch (Exception ex)
                {
                    Logger.Default.Error("[NSIdexx.TreadDataFromEq] - Exception");
                    TracerExtensions.Error(Logger.Default, ex);
                    string s = string.Format("{0}, {1}", ex.ToString(), ex.InnerException != null ? ex.InnerException.ToString() : "");
                    Console.WriteLine("TreadDataFromEq.Error: {0}", s);
                }
            }
        }
        public bool ReConnect()
        {
            return true;
        }
        /// <summary>
        /// Relies on Program.instance, which StartExe waits for. The close-cancelling handler is
        /// detached before CloseNow.
        /// </summary>
        public bool Stop()
        {
            Program.instance.FormClosing -= new FormClosingEventHandler(instance_FormClosing);
            Program.instance.CloseNow();
            return true;
        }

        #endregion

        /// <summary>
        /// Builds a new PortInfo on every read, with address "-1" and port -1.
        /// </summary>
        public PortInfo DefaultPortInfo
        {
            get { return new PortInfo() { LabEqAddress = "-1", LabPort = -1 }; }
        }

        /// <summary>
        /// Builds a new one-entry list on every read: an xml translation with a relative stylesheet
        /// path. BasePath stays empty, so Process prefixes only a backslash and looks for the
        /// stylesheet from the drive root.
        /// </summary>
        public List<OnDoTranslate> DefaultTranslates
        {
            get
            {
                List<OnDoTranslate> l = new List<OnDoTranslate>();
                var dt = new OnDoTranslate()
                       {
                           FileExtension = "xml",
                           XSLFileName = @"data\VetvisionNativ.xsl",
                       };
                l.Add(dt);
                return l;
            }
        }

        public String GetAliasName()
        {
            return "IdexxInterLink.IVLS";
        }

        /// <summary>
        /// SendMessage puts this name into each outgoing log file name; GetAliasName returns the
        /// same text.
        /// </summary>
        public String GetPluginName()
        {
            return "IdexxInterLink.IVLS";
        }

        public String GetPluginDescription()
        {
            return "Idexx Vet lab Station, InterLink";
        }

        /// <summary>
        /// All three events are raised with null arguments; the payload is in Trans.
        /// </summary>
        public event EquipmentEvent EquipmentReceive;
        public event EquipmentEvent EquipmentTickAlive;
        public event EquipmentEvent EquipmentReceiveFile;
        public int ObjectStatus
        {
            get { return AppStatus; }
        }

        /// <summary>
        /// Filled by StartExe from the provider's TranslateDocs and read in order by
        /// TreadDataFromEq; Start never fills it.
        /// </summary>
        private List<ZenmeZa.OnDoTranslate> translates = new List<ZenmeZa.OnDoTranslate>();
    }
}
