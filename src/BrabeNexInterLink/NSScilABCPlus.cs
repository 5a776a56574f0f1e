/*
 * Runs a TCP ASTM host for a lab analyzer and turns what the device sends into translated
 * documents for subscribers. Start calls Install, which creates the shared DataTrans and returns
 * the LABProvider held in DataObject. Start then copies that provider's translate definitions,
 * points a ServerLibrary.ASTMHostV2 at its address and port, and starts the host on its own
 * thread. It also starts a timer that raises EquipmentTickAlive. Host callbacks arrive in
 * host_OnServerNotification: on CLIENT_DATA_READY the raw text is converted to HL7 XML and handed
 * to TreadDataFromEq, which runs each translate and raises EquipmentReceive with the result left
 * in _trans.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using ZenmeZa;
using NordeTra;
using System.IO;
using System.Threading;
using System.Linq;
using ServerLibrary;
using System.Diagnostics;
using HL7ECSLib;


namespace BrabeNexInterLink
{
    /// <summary>
    /// Summary description for SCIL ABC Plus
    /// </summary>
    public class NSScilABCPlus : ILABProvider
    {
        private string _alias = string.Empty;
        private string _labEquipmentName = string.Empty;
        private string _login = string.Empty;
        private string _password = string.Empty;
        private string _url = string.Empty;
        /// <summary>
        /// Stays true until Start runs; getRunIsNeverCalled exposes it so callers can tell whether
        /// the plugin was ever started.
        /// </summary>
        private bool runIsNeverCalled = true;

        /// <summary>
        /// Filled by Start from the provider's TranslateDocs; Start appends to it without clearing
        /// it first.
        /// </summary>
        private List<OnDoTranslate> translates = new List<OnDoTranslate>();
        /// <summary>
        /// Set to the executable's directory by both Install and Start; SendMessage writes its logs
        /// beneath it.
        /// </summary>
        private string _folder = string.Empty;
        private object _dataObject;
        /// <summary>
        /// Shared output slot: TreadDataFromEq overwrites its fields for each translate before
        /// raising EquipmentReceive, so handlers must read it during the event.
        /// </summary>
        private DataTrans _trans;
        private System.Threading.Timer stateTimer;
        private string _logPath = string.Empty;
        /// <summary>
        /// Checked once in Start, so a Logs folder created later is not used until Start runs
        /// again.
        /// </summary>
        private bool isLogPath = false;

        private Random rnd = new Random();
        private bool CanTest = true;
        private string RequisitionID = string.Empty;

        /// <summary>
        /// Created in Start; the notifications it raises drive all parsing of device data.
        /// </summary>
        private ServerLibrary.ASTMHostV2 host;
        private Thread serverThread;
        private int idx;

        #region ILABProvider Members
        /// <summary>
        /// Install casts this to LABProvider, so it is expected to hold one when Install or Start
        /// runs.
        /// </summary>
        public object DataObject { get => _dataObject; set => _dataObject = value; }
        public string Alias { get => _alias; set => _alias = value; }
        public string LabEquipmentName { get => _labEquipmentName; set => _labEquipmentName = value; }
        public string Login { get => _login; set => _login = value; }
        public string Password { get => _password; set => _password = value; }
        public string Url { get => _url; set => _url = value; }
        public DataTrans Trans { get => _trans; set => _trans = value; }

        /// <summary>
        /// Reports whether Start has been called yet; see runIsNeverCalled.
        /// </summary>
        public bool getRunIsNeverCalled()
        { return runIsNeverCalled; }
        //------------------ Setup --------------------
        public void Setup(ILABProvider p)
        {
            return;
        }
        //---------------- SendMessage ------------------
        public bool SendMessage(byte[] bytes)
        {

            // Outgoing bytes are only written to a file when a logs folder exists under _folder;
            // otherwise they are dropped, and true is returned in both cases.
            if (Directory.Exists(_folder + "\\logs\\"))
            {
                // A fresh GUID per call gives every message its own file, for example
                // To_ScilABCPlus_<guid>.log.
                string sfile = _folder + string.Format("\\logs\\To_{0}_{1}.log",GetPluginName(),System.Guid.NewGuid());
                using (FileStream stream = new FileStream(sfile, FileMode.OpenOrCreate))
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }


            return true;
        }
        //------------------ LicenseType --------------------
        public int LicenseType()
        { return 0; }
        //---------------- Install ------------------
        public bool Install()
        {
            // The public overload returns false whatever the private Install does.
            Assembly asm = Assembly.GetExecutingAssembly();
            Install(asm);
            return false;
        }
        private LABProvider Install(Assembly asm)
        {


            // Combining with an empty string leaves the executable's directory unchanged.
            string sCurrentPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "");
            Console.WriteLine("Install: {0}, {1}, {2}", DateTime.Now, this.GetType(), asm.FullName);
            _folder = sCurrentPath;
            // A direct cast throws if DataObject holds another type; a null DataObject keeps the
            // executable directory as the base path.
            LABProvider labProvider = (LABProvider)DataObject;
            if (labProvider != null) sCurrentPath = labProvider.BasePath;

            _trans = new DataTrans();
            // Class creation is given the Data subfolder of either the provider's BasePath or the
            // executable directory.
            CreateClass.Create(sCurrentPath + "\\Data", asm);
            return labProvider;
        }


        //--------------- Hide -------------------
        public void Hide(bool show)
        {
        }
        //------------------- StartExe ------------------
        public bool StartExe()
        {
            // Only delegates to Start and returns true regardless.
            Start();
            return true;
        }
        //------------- Start ------------------
        public bool Start()
        {
            runIsNeverCalled = false;

            Assembly asm = Assembly.GetExecutingAssembly();
            Version version = asm.GetName().Version;
            // Log folder and flag are recomputed on every Start from the executable path.
            _folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "");
            _logPath = _folder + @"\Logs\";
            isLogPath = Directory.Exists(_logPath);
            Console.WriteLine("Start: {0}, {1}, [{2}], {3}, {4}", DateTime.Now, this.GetType(), this.Alias, version, asm.FullName);
            Console.WriteLine("Folder: {0}, Logs= {1}", _folder, isLogPath);

            //--------------
            TimerCallback timerDelegate = new TimerCallback(DoSomethingForTest);
            // First tick after 1000 ms, then every 20000 ms; the callback runs on a thread-pool
            // thread, not on the host thread.
            stateTimer = new Timer(timerDelegate, null, 1000, 20000);
            // Install replaces _trans with a new DataTrans and returns the provider whose address,
            // port and translates are used below.
            LABProvider labProvider = Install(asm);
            foreach (OnDoTranslate trans in labProvider.TranslateDocs)
            {
                translates.Add(trans);
            }

            host = new ServerLibrary.ASTMHostV2();

            // Subscribing before the host starts lets the STARTED and LISTENING notifications be
            // seen.
            host.OnServerNotification += new EventHandler( host_OnServerNotification);
            host.IPAddress = labProvider.LabEqAddress;
            host.Port = labProvider.LabPort;

            Console.WriteLine("ABC: {0} in on {1}, {2}", this.GetType(),  host.IPAddress, host.Port);
            // host.Start runs on a separate thread so Start returns to its caller without waiting
            // on the server.
            serverThread = new Thread( new ThreadStart(runServer));
            serverThread.Start();

            return true;
        }

        private void runServer()
        {
            host.Start();
        }

        private void host_OnServerNotification(object sender, EventArgs e)
        {
            // Data optained from Device

            ServerNotificationEventArgs args = null;
            ServerNotification note;
            try
            {
                // as yields null instead of throwing for other EventArgs types.
                args = e as ServerNotificationEventArgs;
                note = args.Notification;               
            }
            catch { }

            // Callback of the host object
            if (sender is ServerLogic)
            {
                if( args.Client != null)
                {
                    string[] endPointParts = string.Format("{0}", args.Client.ClientData.Socket.LocalEndPoint).Split(':');
                    if (endPointParts.Length == 2)
                    {
                        if (!endPointParts[1].Equals(host.Port.ToString()))
                        {
                            Console.WriteLine("Not service by this service ( {0}, {1})  ", host.Port, endPointParts[1]);
                            return;
                        }
                    }
                }              
            }

            // Parse notification

            note = args.Notification;

            // Most cases only log to the console; CLIENT_DATA_READY is the one that processes
            // device data.
            switch (note)
            {
                case ServerNotification.STARTED:
                    {
                        Console.WriteLine(System.DateTime.Now.ToLongTimeString() + " Server has started");
                    }
                    break;

                case ServerNotification.STOPPED:
                    {
                        Console.WriteLine(System.DateTime.Now.ToLongTimeString() + " Server has stopped");
                    }
                    break;

                case ServerNotification.LISTENING_FOR_CLIENTS:
                    {
                        Console.WriteLine("{0},  {1} LISTENING_FOR_CLIENTS",  this.GetType(), System.DateTime.Now.ToLongTimeString());
                    }
                    break;

                case ServerNotification.CLIENT_CONNECTED:
                    {
                        Console.WriteLine(
                            string.Format("{0} Client has connected \"{1}\"",
                                                                    System.DateTime.Now.ToLongTimeString(),
                                                                    args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;

                case ServerNotification.CLIENT_DISCONNECTED:
                    {
                        Console.WriteLine(
                            string.Format("{0} Client has disconnected \"{1}\"",
                                                                    System.DateTime.Now.ToLongTimeString(),
                                                                    args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;

                case ServerNotification.CLIENT_PACKET_ENQ_RECEIVED:
                    {
                        Console.WriteLine(
                            string.Format("{0} Received ENQ from client \"{1}\"",
                                                                    System.DateTime.Now.ToLongTimeString(),
                                                                    args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;

                case ServerNotification.CLIENT_PACKET_STX_RECEIVED:
                    {
                        Console.WriteLine(
                            string.Format("{0} Received STX from client \"{1}\" -> {2}",
                                                                    System.DateTime.Now.ToLongTimeString(),
                                                                    args.Client.ClientData.Socket.RemoteEndPoint.ToString(),
                                                                    (string)args.Additional));
                    }
                    break;

                case ServerNotification.CLIENT_PACKET_EOT_RECEIVED:
                    {
                        Console.WriteLine(
                            string.Format("{0} Received EOT from client \"{1}\"",
                                                                    System.DateTime.Now.ToLongTimeString(),
                                                                    args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;

                case ServerNotification.CLIENT_PACKET_STX_NAK:
                    {
                        Console.WriteLine(
                            string.Format("{0} Received STX from client \"{1}\" -> Response: <NAK>",
                                                                    System.DateTime.Now.ToLongTimeString(),
                                                                    args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;

                // Additional carries the device's raw record text as a string, which is converted,
                // translated, then optionally logged.
                case ServerNotification.CLIENT_DATA_READY:
                    {

                        Console.WriteLine("");

                        Console.WriteLine(
                            string.Format("{0} Data ready from \"{1}\" -> {2}",
                                                                    System.DateTime.Now.ToLongTimeString(),
                                                                    args.Client.ClientData.Socket.RemoteEndPoint.ToString(),
                                                                    (string)args.Additional));

                        // Uppercase GUID file name, for example log_<GUID>.log, under _logPath.
                        string sfile = "log_" + Guid.NewGuid().ToString().ToUpper() + ".log";
                        string msg = string.Format("{0} Data ready from \"{1}\" bytes={2} in file={3}",
                                                                    System.DateTime.Now.ToLongTimeString(),
                                                                    args.Client.ClientData.Socket.RemoteEndPoint.ToString(),
                                                                    ((string)args.Additional).Length,
                                                                    sfile);
                        List<Graph> list = new List<Graph>();
                        // Converts the raw record text into an HL7 XML string; the converter also
                        // fills list by reference.
                        string soHL7Data = ABCpDataTool.HL7Converte((string)args.Additional, ref list);
                        // An XML declaration is prepended so each translate receives a complete
                        // UTF-8 XML document.
                        string soriginal = @"<?xml version=""1.0"" encoding=""utf-8""?>" + soHL7Data;
                        byte[] xml = Encoding.UTF8.GetBytes(soriginal);

                        // Translation runs before the raw log is written; failures inside
                        // TreadDataFromEq are caught per translate, so logging still happens.
                        this.TreadDataFromEq(xml);

                        // Write data to log 
                        if (((string)args.Additional).Length > 0)
                        {
                            // Raw text is saved only when it is non-empty and the Logs folder
                            // existed at Start; write errors are printed and not rethrown.
                            if (isLogPath)
                            {
                                try
                                {
                                    using (StreamWriter writer = new StreamWriter(_logPath + sfile))
                                    {
                                        writer.Write((string)args.Additional);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine("{0}, host_OnServerNotification: {1}", GetType(), ex.Message);
                                }


                            }
                        }
                    }
                    break;

                // Any other notification is ignored.
                default:
                    return;
            }
        }


        /// <summary>
        /// Timer callback: raises EquipmentTickAlive with this as sender and null arguments as a
        /// heartbeat.
        /// </summary>
        public void DoSomethingForTest(Object stateInfo)
        {
            Console.WriteLine("Process tick:{0}", GetType());

            if (EquipmentTickAlive != null)
            {
                EquipmentTickAlive(this, null);
            }
        }

        //------------------------ SendSimulation -------------------
        public bool SendSimulation()
        {
            // Raises EquipmentReceive with whatever _trans currently holds; returns false only
            // when nobody is subscribed.
            if (EquipmentReceive != null)
            {
                EquipmentReceive(this, null);
                return true;
            }
            return false;
        }
        //==========================================
        private void TreadDataFromEq(byte[] xml)
        {
            // Keeps the first non-empty requisition id across translates. If A gives "", B gives
            // "123" and C gives "456", A's event carries "", while B's and C's both carry "123".
            string sRequisitionid = String.Empty;
            foreach (OnDoTranslate trans in this.translates)
            {
                try
                {
                    // If Process throws, the catch prints the error, no event is raised for that
                    // translate and the loop moves on to the next.
                    this._trans.Bytes = trans.Process(xml);
                    if (sRequisitionid.Equals(String.Empty))
                    {
                        sRequisitionid = trans.requisitionid;
                    }
                    _trans.requisitionid = sRequisitionid;
                    _trans.FileExtension = trans.FileExtension;
                    // Each translate's output gets a new GUID file name, so results from one
                    // message never share a name.
                    _trans.FileName = Guid.NewGuid().ToString();
                    // An empty SubPath leaves the previous value in _trans, so it can carry over
                    // from an earlier translate or message.
                    if (trans.SubPath.Length > 0) _trans.SubPath = trans.SubPath;

                    // Raised once per successful translate; the next iteration overwrites _trans,
                    // so handlers must use it synchronously.
                    if (EquipmentReceive != null)
                        EquipmentReceive(this, null);
                }
                catch (Exception ex)
                {

                    Console.WriteLine( string.Format("{0}, TreadDataFromEq: {1}, {2}",GetType(), ex.ToString(), ex.InnerException != null ? ex.InnerException.ToString() : ""));
                }
            }
        }
        //------------------ ReConnect --------------------
        public bool ReConnect()
        {
            // No reconnect logic; always reports success.
            return true;
        }
        //----------------------- Stop --------------
        public bool Stop()
        {
            // Stop halts the host and the alive timer; Start makes a new timer. The server thread is
            // not touched here.
            host.Stop();
            stateTimer.Dispose();
            return true;
        }
        //---------------------------- DefaultPortInfo ----------
        public PortInfo DefaultPortInfo
        {
            get
            {
                // A new instance on each get: loopback address, port 4148.
                return new PortInfo()
                {
                    LabEqAddress = "127.0.0.1",
                    LabPort = 4148,

                };
            }
        }//--------------------------- DefaultTranslates -------

        /// <summary>
        /// Returns a new list with one XML translate driven by an XSL file under the data folder.
        /// </summary>
        public List<OnDoTranslate> DefaultTranslates
        {
            get
            {

                List<OnDoTranslate> arr = new List<OnDoTranslate>();

                OnDoTranslate tr = new OnDoTranslate()
                {
                    FileExtension = "xml",
                    XSLFileName = @"data\VetvisionNativABC.xsl",

                };
                arr.Add(tr);

                return arr;
            }
        }
        //------------------- GetAliasName --------------
        public string GetAliasName()
        {
            // Same string as GetPluginName.
            return "ScilABCPlus";
        }
        //------------------- GetPluginName --------------
        public string GetPluginName()
        {
            // Also used in the file names SendMessage writes.
            return "ScilABCPlus";
        }
        //------------------- GetPluginDescription --------------
        public string GetPluginDescription()
        {
            return "Scil Vet ABC Plus";
        }
        //----------------- EquipmentReceive ---------------------

        public event EquipmentEvent EquipmentReceive;

        /// <summary>
        /// Always reports status 1.
        /// </summary>
        public int ObjectStatus
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Raised by DoSomethingForTest on each timer tick.
        /// </summary>
        public event EquipmentEvent EquipmentTickAlive;
        public event EquipmentEvent EquipmentReceiveFile;
        #endregion


    }
}
