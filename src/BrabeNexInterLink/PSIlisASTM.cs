/*
 * Listens for instrument connections through an ASTMHost and turns each received data block into
 * XML documents that are handed to subscribers of EquipmentReceive. Start reads the LABProvider
 * from DataObject through Install, copies its translates, resolves the listen address and starts
 * the host on its own thread only when that address belongs to this machine. Host notifications
 * arrive in host_OnServerNotification. For a data-ready payload, TextMark.SplitXML splits it into
 * records, each record is converted to XML, and the XML goes to TreadDataFromEq. That method runs
 * every translate, fills the shared Trans object and raises EquipmentReceive once per translate.
 * DataObject must hold a LABProvider before Start, because Start reads its translates, address and
 * port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using ZenmeZa;
using NordeTra;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using ServerLibrary;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;
using HL7ECSLib;
using System.Xml.Serialization;

namespace BrabeNexInterLink
{

    public class PSIlisASTM : ILABProvider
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
        /// Set to false by Start, so getRunIsNeverCalled reports whether Start has run at least
        /// once.
        /// </summary>
        bool runIsNeverCalled = true;
        public bool getRunIsNeverCalled()
        {
            return runIsNeverCalled;
        }

        /// <summary>
        /// Created in Start to drive DoSomethingForTest.
        /// </summary>
        System.Threading.Timer stateTimer = null;

        public void Setup(ILABProvider p)
        {
        }
        string _folder = string.Empty;
        /// <summary>
        /// Set in Start from whether the Logs folder already exists; SendMessage and the data-ready
        /// handler write files only when it is true.
        /// </summary>
        bool isLogPath = false;
        string _logPath = string.Empty;

        /// <summary>
        /// Outgoing bytes are written to a log file named To_PSIlisASTM_&lt;guid&gt;.log when the
        /// Logs folder exists; otherwise they are dropped. The result is true in both cases.
        /// </summary>
        public bool SendMessage(byte[] bytes)
        {
            if (isLogPath)
            {
                using (FileStream fs = new FileStream(_logPath + string.Format("To_{0}_{1}.log", GetPluginName(), Guid.NewGuid()), FileMode.OpenOrCreate))
                {
                    fs.Write(bytes, 0, bytes.Length);

                }
            }
            return true;
        }


        public int LicenseType()
        {
            //0 = Demo, 1 = Full
            int result = 1;
            return result;
        }

        /// <summary>
        /// Runs setup for this assembly and returns false whatever the setup does.
        /// </summary>
        public bool Install()
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            Install(asm);

            return false;
        }

        /// <summary>
        /// Builds the shared DataTrans and the data folder, and returns the LABProvider taken from
        /// DataObject (null if DataObject is null) so that Start can read its settings.
        /// </summary>
        private LABProvider Install(Assembly asm)
        {
            string exe = Application.ExecutablePath;

            string folder = Path.Combine(Path.GetDirectoryName(exe), @"");
            Console.WriteLine("Install: {0}, {1}, {2}", DateTime.Now, this.GetType(), asm.FullName);
            _folder = folder;

            // A configured provider's BasePath replaces the executable folder as the root for the
            // Data folder.
            LABProvider p = (LABProvider)DataObject;
            if (p != null)
            {
                folder = p.BasePath;
            }

            //Create Settings here
            _trans = new DataTrans();

            // The Data folder goes under BasePath, or under the executable directory when no
            // provider is set.
            CreateClass.Create(folder + @"\Data"
            , asm
            );
            return p;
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
        /// Order matters here: the log path is decided first, then Install supplies the provider
        /// whose translates, address and port are used below.
        /// </summary>
        public bool Start()
        {
            runIsNeverCalled = false;

            Assembly asm = Assembly.GetExecutingAssembly();
            Version v = asm.GetName().Version;

            _folder = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"");
            _logPath = _folder + @"\Logs\";
            // Logging is switched on only when a Logs folder already sits beside the executable;
            // it is never created here.
            isLogPath = Directory.Exists(_logPath);

            Console.WriteLine("Start: {0}, {1}, [{2}], {3}, {4}", DateTime.Now, this.GetType(), Alias, v, asm.FullName);
            Console.WriteLine("Folder: {0}, Logs= {1}", _folder, isLogPath);
           
            //Simulator
            TimerCallback timerDelegate = new TimerCallback(DoSomethingForTest);
            // The first tick fires after 1000 ms and then every 20000 ms.
            stateTimer = new System.Threading.Timer(timerDelegate, null, 1000, 20000);

            //Install
            LABProvider LP = Install(asm);
            // Translates are appended to the list rather than replacing it, so each call to Start
            // adds the provider's translate documents again.
            foreach (OnDoTranslate item in LP.TranslateDocs)
            {
                translates.Add(item);
            }                        
            host = new ASTMHost();
            // The handler is attached before the host thread starts, so the STARTED and LISTENING
            // notifications can reach it.
            host.OnServerNotification += host_OnServerNotification;

            host.IPAddress = LP.LabEqAddress;

            //Vérification que l'IP est valide, sinon le thread crash avec une erreur d'IP.
            IPHostEntry machineEntry = Dns.GetHostByName(Environment.MachineName);
            IPAddress[] addresses = machineEntry.AddressList;
            bool isLocalAddress = false;
            // A host name such as the default localhost stands for its first IPv4 address, since the
            // listener parses a dotted address; a loopback address is always on this machine.
            foreach (IPAddress named in Dns.GetHostAddresses(host.IPAddress))
                if (named.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) { host.IPAddress = named.ToString(); isLocalAddress = IPAddress.IsLoopback(named); break; }
            // Otherwise the listener thread is only started when the address matches one of this
            // machine's addresses as text.
            for (int i = 0; i < addresses.Length; i++)
            {
                Console.WriteLine("IP Address {0}: {1} ", i, addresses[i].ToString());
                if ( host.IPAddress.Equals(addresses[i].ToString()) )
                {
                    isLocalAddress = true;
                }
            }                        
            // The match result is only printed; whether the address is dotted does not change
            // which branch is taken.
            Match ipAddressMatch = Regex.Match( host.IPAddress, @"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}");
            if (ipAddressMatch.Success)
            {
                Console.WriteLine(ipAddressMatch.Value);
            }
            Console.WriteLine("PSIlisASTM: {0} in on {1}, {2}", this.GetType(), LP.LabEqAddress , LP.LabPort);

            // When the address is not local, no listener is started and Start still returns true.
            if ( isLocalAddress )
            {
                host.Port = LP.LabPort ;
                //Start sur un thread dedier
                Console.WriteLine("PSIlisASTM: {0} in on {1}, {2}", this.GetType(), host.IPAddress,host.Port );
                // runServer runs on a separate thread, so Start returns without waiting for
                // host.Start.
                serverThread = new System.Threading.Thread(new System.Threading.ThreadStart(runServer));
                serverThread.Start();    
            }
            else
            {
                Console.WriteLine("PSIlisASTM: {0} ip Address not found on local machine {1}, {2}", this.GetType(), host.IPAddress, host.Port);

            }

            return true;

        }


               

        private void runServer()
        {
            host.Start();            
        }

        private ASTMHost host = null;
        private Thread serverThread = null;
        /// <summary>
        /// Filled from LABProvider.TranslateDocs in Start; TreadDataFromEq runs each entry in list
        /// order.
        /// </summary>
        List<OnDoTranslate> translates = new List<OnDoTranslate>();

        /// <summary>
        /// Logs each host notification and, for CLIENT_DATA_READY, converts the payload and
        /// forwards it. Connections whose local port differs from host.Port are ignored.
        /// </summary>
        void host_OnServerNotification(object sender, EventArgs e)
        {
            ServerLogic hostP = sender as ServerLogic;
            if (hostP != null)
            {
                ServerNotificationEventArgs p = e as ServerNotificationEventArgs;
                if (p.Client != null)
                {
                    string[] endPointParts = string.Format("{0}", p.Client.ClientData.Socket.LocalEndPoint).Split(':');
                    if (endPointParts.Length == 2)
                    {
                        // With host.Port 3842, a client on local port 4000 is ignored here, and
                        // the notification is neither logged nor processed.
                        if (endPointParts[1] != host.Port.ToString())
                        {
                            Console.WriteLine("Not service by this service ( {0}, {1})  ", host.Port, endPointParts[1]);
                            return;
                        }
                    }
                }
            }

            ServerNotificationEventArgs notifyArgs = e as ServerNotificationEventArgs;
            switch (notifyArgs.Notification)
            {
                case ServerNotification.STARTED:
                    Console.WriteLine(DateTime.Now.ToLongTimeString() + " Server has started");
                    break;
                case ServerNotification.STOPPED:
                    Console.WriteLine(DateTime.Now.ToLongTimeString() + " Server has stopped");
                    break;
                case ServerNotification.LISTENING_FOR_CLIENTS:
                    Console.WriteLine("{0},  {1} LISTENING_FOR_CLIENTS", this.GetType(), DateTime.Now.ToLongTimeString());
                    break;
                case ServerNotification.CLIENT_CONNECTED:                    
                    Console.WriteLine(string.Format("{0} Client has connected \"{1}\"", DateTime.Now.ToLongTimeString(), notifyArgs.Client.ClientData.Socket.RemoteEndPoint));
                    break;
                case ServerNotification.CLIENT_DISCONNECTED:
                    Console.WriteLine(string.Format("{0} Client has disconnected \"{1}\"", DateTime.Now.ToLongTimeString(), notifyArgs.Client.ClientData.Socket.RemoteEndPoint));
                    break;
                case ServerNotification.CLIENT_PACKET_ENQ_RECEIVED:
                    Console.WriteLine(string.Format("{0} Received ENQ from client \"{1}\"", DateTime.Now.ToLongTimeString(), notifyArgs.Client.ClientData.Socket.RemoteEndPoint));
                    break;
                case ServerNotification.CLIENT_PACKET_STX_RECEIVED:
                    Console.WriteLine(string.Format("{0} Received STX from client \"{1}\" -> {2}", DateTime.Now.ToLongTimeString(), notifyArgs.Client.ClientData.Socket.RemoteEndPoint, (string)notifyArgs.Additional));
                    break;
                case ServerNotification.CLIENT_PACKET_EOT_RECEIVED:
                    Console.WriteLine(string.Format("{0} Received EOT from client \"{1}\"", DateTime.Now.ToLongTimeString(), notifyArgs.Client.ClientData.Socket.RemoteEndPoint));
                    break;
                case ServerNotification.CLIENT_PACKET_STX_NAK:
                    Console.WriteLine(string.Format("{0} Received STX from client \"{1}\" -> Response: <NAK>", DateTime.Now.ToLongTimeString(), notifyArgs.Client.ClientData.Socket.RemoteEndPoint));
                    break;
                // Additional holds the received text for this case, so it is cast to string
                // throughout.
                case ServerNotification.CLIENT_DATA_READY:
                    {
                        Console.WriteLine("");
                        Console.WriteLine(string.Format("{0} Data ready from \"{1}\" -> {2}", DateTime.Now.ToLongTimeString(), notifyArgs.Client.ClientData.Socket.RemoteEndPoint, (string)notifyArgs.Additional));
                        // A GUID name lets each payload get its own log file without clashing with
                        // earlier ones.
                        string fileName = "log_" + Guid.NewGuid().ToString().ToUpper() + ".log";
                        string txt = string.Format("{0} Data ready from \"{1}\" bytes={2} in file={3}", DateTime.Now.ToLongTimeString(), notifyArgs.Client.ClientData.Socket.RemoteEndPoint, ((string)notifyArgs.Additional).Length, fileName);

                        // Each element of the result holds the leading header section plus one
                        // record, so every record is converted with the header context. If the
                        // marker never appears after the start of the text, the array is empty and
                        // nothing is forwarded.
                        string[] xmls = TextMark.SplitXML((string)notifyArgs.Additional, "<35039F>P|");
                        foreach (string  xml in xmls)
                        {
                            Console.WriteLine("");
                            List<Graph> graphs = new List<Graph>();
                            // The converter's output gets an XML declaration in front, and the
                            // result is encoded as UTF-8 below to match it.
                            string xmlData = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +  ABCpDataTool.HL7Converte(xml, ref graphs);
                            Console.WriteLine("SEND from {0}, : {1}", GetType(), xmlData);

                            byte[] xmlBytes = System.Text.UTF8Encoding.UTF8.GetBytes(xmlData);
                            TreadDataFromEq(xmlBytes);
                        }

                        // The raw payload is logged only when it is non-empty and the Logs folder
                        // exists. A write failure is printed and does not stop the notification
                        // handling.
                        if( ((string)notifyArgs.Additional).Length != 0 && isLogPath )
                        {
                            
                            try
                            {
                                using (StreamWriter outfile = new StreamWriter(_logPath + fileName))
                                {
                                    outfile.Write((string)notifyArgs.Additional);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("{0}, host_OnServerNotification: {1}", GetType(), ex.Message);
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Cleared as soon as DataTools.DoSimulation returns false, after which later timer ticks
        /// stop simulating.
        /// </summary>
        bool CanTest = true;
        DataTools tools = new DataTools();

        /// <summary>
        /// Called by the timer on a thread-pool thread. It simulates only while someone is
        /// subscribed to EquipmentReceive and CanTest is still true.
        /// </summary>
        public void DoSomethingForTest(object stateInfo)
        {
            {   Console.WriteLine("DoSomethingForTest.[{0}] Process tick:{1}. {2}", Alias , this.GetType(), DateTime.Now); 
            }

            if (EquipmentReceive != null && CanTest)
            {
                CanTest = tools.DoSimulation(this);
            }
            
        }

        /// <summary>
        /// Raises EquipmentReceive with null arguments when there is a subscriber, and returns
        /// whether the event was raised.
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
        string RequisitionID = string.Empty;

        /// <summary>
        /// Every translate processes the same XML bytes and overwrites the one shared _trans.
        /// Subscribers must therefore read Trans during their EquipmentReceive call, because the
        /// next translate replaces its contents.
        /// </summary>
        private void TreadDataFromEq(byte[] xml)
        {
            // The first non-empty requisition id found is kept for all later translates in this
            // call. If translates report A then B, both results carry A.
            string _requisitionid = string.Empty;
            foreach (OnDoTranslate trans in translates)
            {
                try
                {
                    _trans.Bytes = trans.Process(xml);
                    if( _requisitionid.Equals(string.Empty) )
                    {
                        _requisitionid = trans.requisitionid;
                    }

                    _trans.requisitionid = _requisitionid; 
                    _trans.FileExtension = trans.FileExtension;
                    // A new GUID per translate gives each output its own file name.
                    _trans.FileName =  Guid.NewGuid().ToString();
                    // An empty SubPath leaves the value from an earlier translate or call in
                    // place.
                    if( trans.SubPath.Length != 0)
                    {
                        _trans.SubPath = trans.SubPath;
                    }
                    if (EquipmentReceive != null)
                    {
                        LABProvider info = (LABProvider)DataObject;
                        string id = info.ID.ToString();
                        // The event carries null arguments, so subscribers get the result only
                        // through the Trans property.
                        EquipmentReceive(this,null);
                    }                    

                }
                catch (Exception ex)
                {
                    // The error is printed and the loop moves on, so one failing translate does
                    // not block the ones after it.
                    string txt = string.Format("{0}, TreadDataFromEq: {1}, {2}", GetType() , ex.ToString() ,  ex.InnerException != null ? ex.InnerException.ToString(): "");
                    Console.WriteLine(txt);
                }
            }
        }

        public bool ReConnect()
        {
            return true;
        }

        public bool Stop()
        {
           
            // Stops the host that Start created.
            host.Stop();
            return true;
        }

        /// <summary>
        /// The default address localhost is resolved to an IPv4 loopback address in Start and so
        /// counts as local.
        /// </summary>
        public PortInfo DefaultPortInfo
        {
            get
            {
                PortInfo port = new PortInfo();
                port.LabEqAddress = "localhost";
                port.LabPort = 3842;
                return port;
            }
        }

        /// <summary>
        /// Gives one translate that produces an xml file through the XSL file in the data folder.
        /// </summary>
        public List<OnDoTranslate> DefaultTranslates
        {
            get
            {

                List<OnDoTranslate> trans = new List<OnDoTranslate>();

                OnDoTranslate tran = new OnDoTranslate();
                tran.FileExtension = "xml";
                tran.XSLFileName = @"data\PSIlisASTMNativ.xsl";
                trans.Add(tran);

                return trans;
            }
        }

        public string GetAliasName()
        {
            return "PSIlisASTM";
        }

        public string GetPluginName()
        {
            return "PSIlisASTM";
        }

        public string GetPluginDescription()
        {
            return "SOLRENEX LIS ASTM IP";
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

        #endregion
    }
    /// <summary>
    /// Holds the start and end offsets of one section of text for SplitXML.
    /// </summary>
    public class TextMark
    {
        public int start;
        public int end;

        //"<35039F>P|"
        public static string[] SplitXML(string xml, string recordStart)
        {
            // Takes the text before the first marker as a header and joins it to each following
            // record. For text HdrMaMb with marker M, the marker is found at 3 and 5, the sections
            // are [0,3), [3,5) and [5,7), the parts are Hdr, Ma and Mb, and the result is HdrMa
            // and HdrMb.
            List<string> splitXml = new List<string>();
            List<string> splitPart = new List<string>();

            List<TextMark> marks = new List<TextMark>();
            int offset = 0;
            TextMark trk = new TextMark();
            trk.start = offset;

            // The test is > 0, so a marker found at index 0 ends the loop. That leaves a single
            // section and an empty result.
            while ( (offset = xml.IndexOf(recordStart, offset)) > 0 )
            {
                trk.end = offset;
                marks.Add(trk);
                trk = new TextMark();
                trk.start = offset;
                // Moving one past the match keeps IndexOf from finding the same marker again.
                offset++;

            }
            // The last section runs to the end of the text.
            trk.end = xml.Length;
            marks.Add(trk);

            foreach (TextMark fl in marks)
            {
                splitPart.Add(xml.Substring(fl.start, fl.end - fl.start));
            }
            // Part 0 is the header, so it is prepended to every later part and never returned on
            // its own.
            for (int i = 1; i < splitPart.Count; i++)
            {
                splitXml.Add(splitPart[0] + splitPart[i]);
            }
            return splitXml.ToArray();
        }


    }
}
