/*
 * Receives result frames from an analyzer on a serial line, checks their checksum, turns each
 * frame into an XML document and passes it through the configured translations by raising
 * EquipmentReceive. Start reads its settings from the LABProvider in DataObject, opens the port
 * through InitPort and starts two timers. One timer runs the simulation hook and the other raises
 * the EquipmentTickAlive heartbeat. When LabSerialPort completes a frame, DirectLab_DataReceived
 * validates it with calcCheckSum, builds the XML with formatData and fills the shared _trans
 * object once per translation. ReConnect tears the port down, resets the line and runs InitPort
 * again on a new LabSerialPort.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Xml.Xsl;
using System.Diagnostics;

using ZenmeZa;

using NordeTra;

using System.IO.Ports;
using System.Threading;

using System.Windows.Forms;

namespace BrabeNexInterLink
{
    public class oxfordSCI : ILABProvider
    {
        private DataTools tools = new DataTools();
        
        private object _dataObject = null;
        public object DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; }
        }

        private string _alias = string.Empty;
        public string Alias { get { return _alias; } set { _alias = value; } }

        private string _labEquipmentName = string.Empty;
        public string LabEquipmentName { get { return _labEquipmentName; } set { _labEquipmentName = value; } }

        private string _login = string.Empty;
        public string Login { get { return _login; } set { _login = value; } }

        private string _password = string.Empty;
        public string Password { get { return _password; } set { _password = value; } }

        private string _url = string.Empty;
        public string Url { get { return _url; } set { _url = value; } }

        /// <summary>
        /// Shared output object: DirectLab_DataReceived overwrites its fields for each translation
        /// before raising EquipmentReceive, so subscribers must read it during the event.
        /// </summary>
        private DataTrans _trans = null;
        public DataTrans Trans { get { return _trans; } set { _trans = value; } }

        System.Reflection.Assembly asm;
        System.Version ver;
        /// <summary>
        /// Stays true until Start runs; getRunIsNeverCalled reports it.
        /// </summary>
        bool runIsNeverCalled = true;

        private System.Threading.Timer stateTimer = null;
        private System.Threading.Timer dostateTimer = null;

        LabSerialPort DirectLab = new LabSerialPort();

        string _folder = string.Empty;
        string _logPath = string.Empty;
        /// <summary>
        /// Decided once in Start and copied into DirectLab. If the Logs directory does not exist at
        /// that moment, frames are never logged.
        /// </summary>
        bool isLogPath = false;

        public oxfordSCI()
        {
            asm = System.Reflection.Assembly.GetExecutingAssembly();

            ver = asm.GetName().Version;
        }

        public bool getRunIsNeverCalled()
        {
            return runIsNeverCalled;
        }

        public void Setup(ILABProvider p)
        {
        }

        public bool SendMessage(byte[] bytes)
        {
            return true;
        }

        public int LicenseType()
        {
            return 1;
        }

        public bool Install()
        {
            return false;
        }

        public void Hide(bool show)
        {

        }

        public bool StartExe()
        {
            Start();
            return true;
        }

        private int AppStatus = 1;
        private DateTime ldt = DateTime.MinValue;
        private System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();

        public bool Start()
        {
            runIsNeverCalled = false;
            // The Logs path is taken from the executable's folder. _folder is then replaced by the
            // provider's BasePath further down, so Data is created under BasePath while Logs is
            // not.
            _folder = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "");
            _logPath = _folder+"\\Logs\\";

            // need create directory "Logs"
            isLogPath = Directory.Exists(_logPath);
            DirectLab.LogPath = _logPath;
            DirectLab.isLogPath = isLogPath;

            Console.WriteLine("Start: {0}, {1}, [{2}], {3}, {4}", DateTime.Now, this.GetType(), this.Alias, ver, asm.FullName);
            Console.WriteLine("Folder: {0}, Logs= {1}",_folder,isLogPath);

            TimerCallback timerDelegate = new TimerCallback(DoSomethingForTest);
            // First simulation tick after 1000 ms, then one every 20000 ms.
            stateTimer = new System.Threading.Timer(timerDelegate, null, 1000, 20000);

            _trans = new DataTrans();

            // DataObject must hold a LABProvider, because its TranslateDocs and LabEqAddress are
            // used below.
            LABProvider lp = (LABProvider)DataObject;

            if (lp != null)
                _folder = lp.BasePath;

            CreateClass.Create(_folder + "\\Data", asm);

            // These translations are applied, in this order, to every valid frame.
            foreach (OnDoTranslate translateDoc in lp.TranslateDocs)
                translates.Add(translateDoc);

            foreach (string portname in DirectLab.getPorts())
                Console.WriteLine("{0}, comport exist: {1}", this.GetType(), portname);

            Console.WriteLine("{0}, Try to use comport: {1}", this.GetType(), lp.LabEqAddress);

            // The port is opened before the heartbeat timer is created. If opening fails, the
            // "Select port" exception leaves Start, and the heartbeat timer is not started.
            InitPort(lp.LabEqAddress);

            TimerCallback dotimerDelegate = new TimerCallback(DoEOFTest);
            // Heartbeat: first tick after 1300 ms, then one every 1300 ms, each calling rt_Tick.
            dostateTimer = new System.Threading.Timer(dotimerDelegate, null, 1300, 1300);
            return true;
        }

        // com-port initialization

        static int timertick=-1;

        /// <summary>
        /// The address has the form name:baud,parity,databits,stopbits. The default
        /// "COM4:9600,n,8,1" opens COM4 at 9600 baud with Parity.None, 8 data bits and
        /// StopBits.One. Without exactly one colon, or without exactly four settings, the current
        /// settings are kept and only the name is used. A parse error is logged, and the port is
        /// still opened with whatever settings were applied before the error.
        /// </summary>
        private void InitPort(string address)
        {
            string[] s_port_info = address.Split(':');

            if (s_port_info.Length == 2)
            {
                try
                {
                    string[] args = s_port_info[1].Split(',');

                    if (args.Length == 4)
                    {
                        DirectLab.BaudRate = int.Parse(args[0]);

                        // Any parity text that is not listed keeps None, so "x" gives Parity.None.
                        string pmode = "None";

                        switch (args[1].ToLower())
                        {
                            case "n":
                            case "none":
                                pmode = "None";
                                break;
                            case "e":
                            case "even":
                                pmode = "Even";
                                break;
                            case "m":
                            case "mark":
                                pmode = "Mark";
                                break;
                            case "o":
                            case "odd":
                                pmode = "Odd";
                                break;
                            case "s":
                            case "space":
                                pmode = "Space";
                                break;
                        }

                        DirectLab.Parity = (Parity)Enum.Parse(typeof(Parity), pmode);

                        DirectLab.DataBits = int.Parse(args[2]);

                        // Any unlisted stop-bit text keeps One; "1.5" does not match, and only
                        // "onepointfive" selects that mode.
                        string sbit = "One";

                        switch (args[3].ToLower())
                        {
                            case "1":
                                sbit = "One";
                                break;
                            case "2":
                                sbit = "Two";
                                break;
                            case "n":
                            case "none":
                                sbit = "None";
                                break;
                            case "onepointfive":
                                sbit = "OnePointFive";
                                break;
                        }

                        DirectLab.StopBits = (StopBits)Enum.Parse(typeof(StopBits), sbit);

                        Console.WriteLine("SerialPort('{0}', {1}, {2} , {3}, {4})", s_port_info[0], DirectLab.BaudRate, DirectLab.Parity, DirectLab.DataBits, DirectLab.StopBits);
                    }
                }
                catch (Exception er)
                {
                    Console.WriteLine("com settings error: {0}", er.Message);
                }
            }

            // Opens by the part before the first colon even when the settings part could not be
            // parsed.
            DirectLab.open(s_port_info[0]);

            // The handler is subscribed after the port is open, so a frame completed in between is
            // not reported here.
            DirectLab.LabPort_DataReceived += new SerialDataReceivedEventHandler(DirectLab_DataReceived); //event
        }

        public void DoEOFTest(object stateInfo)
        {
            rt_Tick(null,null);
        }

        // component connect Lab-plugin event counter
        private void rt_Tick(object sender, EventArgs e)
        {
            // timertick is static, so all instances share it. It advances only once it has moved
            // away from -1; while it is -1, each tick only logs and raises EquipmentTickAlive with
            // null arguments.
            Console.WriteLine("{0}, tick={1}", this.GetType(), timertick);

            if (this.EquipmentTickAlive != null)
                EquipmentTickAlive(this, e);

            if (timertick != -1)
                timertick++;

            if (timertick > 1)
            {
                Console.WriteLine(" tick={0}", timertick);
            }
        }

        void treaddata(string buffer)
        {
        }

        /// <summary>
        /// Copies in 8192-byte blocks until Read returns 0; neither stream is closed or rewound.
        /// </summary>
        public void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];
            int len;
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
        }

        DateTime sendStatus = DateTime.Now;

        private void TestStatus(System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            DateTime now = DateTime.Now;
            TimeSpan ChkDuration = now.Subtract(sendStatus);

            try
            {
                // ChkDuration.Seconds is only the seconds part of the interval, 0 to 59, not the
                // total. An interval of 5 s raises the event, while 61 s gives 1 and does not.
                // sendStatus is reset only when the event is raised.
                if ((this.EquipmentTickAlive != null) && (ChkDuration.Seconds > 2))
                {
                    sendStatus = DateTime.Now;
                    EquipmentTickAlive(this, e);
                }

                AppStatus = 1;

            }
            catch (Exception e3)
            {
                Console.WriteLine("TestStatus: {0}", e3.Message);
            }
        }

        /// <summary>
        /// Adds all payload bytes, keeps the low byte and negates it modulo 256, so payload plus
        /// checksum sums to zero mod 256. For the payload "AB", 0x41 + 0x42 = 131, and 0 - 131 cast
        /// to byte is 125, formatted as "7D". The comparison with the received text is
        /// case-sensitive, so only uppercase hex digits match.
        /// </summary>
        bool calcCheckSum(LabSerialPort port, byte[] buffer)
        {
            long s = 0;

            foreach (byte b in buffer)
                s += b;

            byte rem = (byte)(s % 256);
            byte sum = (byte)(0 - rem);

            string myCheckSum = String.Format("{0:X2}", sum);

            Console.WriteLine("CALC chesksum=[{0}]=[{1}]", myCheckSum, port.HEXCheckSum);

            return port.HEXCheckSum.Equals(myCheckSum);
        }

        // Direct COM port mode
        private void DirectLab_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            LabSerialPort port = null;
            try
            {
                port = (LabSerialPort)sender;
            }
            catch (Exception er8)
            {
                Console.WriteLine("oxfordSCI com.error: {0}", er8.Message);
            }

            if (port != null)
            {
                try
                {
                    // The sender is the port whose frame just completed, so Bytes and HEXCheckSum
                    // both come from that frame.
                    byte[] encodedData = port.Bytes;

                    if (encodedData.Length > 0)
                    {
                        bool checkSumValid = calcCheckSum(port, encodedData);

                        Console.WriteLine("oxfordSCI RS232: checkSum={0} bytes: {1}, {2}",checkSumValid,encodedData.Length,DateTime.Now);

                        // A frame with a wrong checksum is dropped after the log line, and no
                        // event is raised for it.
                        if (!checkSumValid)
                            return;

                        // transform received data by xsl-template
                        string b_translate_str = formatData(encodedData);

                        // The XML text is passed on as UTF-8 bytes, the same encoding formatData
                        // used to decode the frame.
                        byte[] b_translate = System.Text.Encoding.UTF8.GetBytes(b_translate_str);

                        // formatted and do it - send to TranslateDocs
                        foreach (OnDoTranslate translate in translates)
                        {
                            try
                            {
                                // Every translation gets the same XML input. SubPath is replaced
                                // only when the translation has one; otherwise the value from an
                                // earlier translation or frame stays.
                                _trans.Bytes = translate.Process(b_translate);
                                _trans.requisitionid = translate.requisitionid;
                                _trans.FileExtension = translate.FileExtension;
                                _trans.FileName = Guid.NewGuid().ToString();

                                if (translate.SubPath.Length > 0)
                                    _trans.SubPath = translate.SubPath;

                                // Raised with null arguments once per translation. If nobody
                                // subscribes, the call throws, the catch below logs it and the
                                // loop goes on.
                                EquipmentReceive(this, null);
                            }
                            catch (Exception er2)
                            {
                                Console.WriteLine("oxfordSCI transmit.error#2: {0}", er2.Message);
                            }
                        }
                    }
                }
                catch (Exception er1)
                {
                    Console.WriteLine("oxfordSCI transmit.error#1: {0}", er1.Message);
                }
            }
        }

        /// <summary>
        /// The first CRLF-separated line is the sample header, and each later non-blank line is one
        /// analyte. Fields are split on commas and named from headerTags or analyteTags by position. Fields past
        /// the list become H_&lt;index&gt;, so a 12-field header ends with H_10 and H_11. With
        /// fewer than three lines the result is an empty string.
        /// </summary>
        public string formatData(byte[] buffer)
        {
            string result = "";

            string[] headerTags = new string[] {"MessageType","SequenceNumber","InstrumentID","InstrumentNumber",
            "SampleID","Species","TestNumber",  "Date","Time","SampleType"};

            string[] analyteTags = new string[] { "TestID", "Result", "Flags", "Units","Status", "ErrorCodeID" };

            string[] array = System.Text.RegularExpressions.Regex.Split(System.Text.Encoding.UTF8.GetString(buffer), "\r\n");

            // Needs at least two CRLFs: "H\r\nA\r\n" splits into three items, the last one empty,
            // and passes, while "H\r\nA" does not.
            if (array.Length > 2)
            {
                string[] headerFields = array[0].Split(',');

                result += "<data>\r\n";
                result += string.Format("<{0}>{1}</{0}>\r\n", "version", ver.ToString());
                result += string.Format("<{0}>{1}</{0}>\r\n", "class", GetPluginName());
                result += string.Format("<{0}>{1}</{0}>\r\n", "reportDate", DateTime.Now.ToShortDateString());
                result += string.Format("<{0}>{1}</{0}>\r\n", "reportTime", DateTime.Now.ToShortTimeString());
                //analyzerInfo(metaDate)
                result += "<analyzerInfo>\r\n";
                // A non-empty Alias takes the place of the fixed name from GetAliasName.
                result += string.Format("  <{0}>{1}</{0}>\r\n", "name", (this.Alias.Length > 0) ? this.Alias : GetAliasName());
                result += "  <serialNumber>9999.9999</serialNumber>\r\n";
                result += "  <softwareVersion>9999.9999</softwareVersion>\r\n";
                result += "</analyzerInfo>\r\n";
                //records
                result += " <records>\r\n";
                result += "  <result>\r\n";
                //------------
                result += "    <sampleInfo>\r\n";

                for (int i0 = 0; i0 < headerFields.Length; i0++)
                {
                    string xt = (i0 < headerTags.Length) ? headerTags[i0] : "H_" + i0;
                    // Each value is trimmed and escaped by xmlConvert, so the field " 5<6 " is
                    // written as "5&lt;6".
                    result += string.Format("        <{0}>{1}</{0}>\r\n", xt, xmlConvert(headerFields[i0]), xt);
                }

                result += "    </sampleInfo>\r\n";
                //----------------
                result += "    <analyteResults>\r\n";

                // Starts at 1 so the header line is not repeated; whitespace-only items, such as
                // the empty one after a trailing CRLF, produce no analyte.
                for (int i = 1; i < array.Length; i++)
                {
                    if (array[i].TrimStart(' ').Trim().Length > 0)
                    {
                        string[] analyteFields = array[i].Split(',');

                        result += "        <analyte>\r\n";


                        for (int i1 = 0; i1 < analyteFields.Length; i1++)
                        {
                            string xt = (i1 < analyteTags.Length) ? analyteTags[i1] : "H_" + i1;

                            result += string.Format("          <{0}>{1}</{0}>\r\n", xt, xmlConvert(analyteFields[i1]), xt);
                        }

                        result += "        </analyte>\r\n";
                    }
                }

                result += "    </analyteResults>\r\n";
                result += " </result>\r\n";
                result += " </records>\r\n";

                result += "</data>\r\n";
            }

            return result;
        }

        /// <summary>
        /// Escapes text by writing it into a throwaway XML document and reading back the inner
        /// markup of its element, so characters such as &amp; and &lt; come back as entities.
        /// Leading and trailing whitespace is removed first.
        /// </summary>
        private string xmlConvert(string value)
        {
            System.IO.MemoryStream mem = new MemoryStream();

            XmlTextWriter wr = new XmlTextWriter(mem, null);
            wr.WriteStartDocument();
            wr.WriteStartElement("value");

            wr.WriteString(value.TrimStart(' ').Trim());

            wr.WriteEndElement();
            wr.WriteEndDocument();
            wr.Flush();

            XmlDocument d = new XmlDocument();

            mem.Position = 0;

            d.Load(mem);


            XmlNodeList list = d.GetElementsByTagName("value");

            return list[0].InnerXml;
        }


        /// <summary>
        /// Once DoSimulation returns false, this instance does not call it again.
        /// </summary>
        bool CanTest = true;
  
        // new direct simulation without remoting in this time
        List<OnDoTranslate> translates = new List<OnDoTranslate>();

        /// <summary>
        /// Runs on a thread-pool timer thread; DoSimulation is called only while EquipmentReceive
        /// has a subscriber.
        /// </summary>
        public void DoSomethingForTest(object stateInfo)
        {
            Console.WriteLine("DoSomethingForTest.[{0}] Process tick:{1}. {2}",Alias, this.GetType(), DateTime.Now);
            // generate fiction test data
            if (this.EquipmentReceive != null)
                if (CanTest)
                    CanTest = tools.DoSimulation(this);
        }

        //  new direct simulation without remoting in this time
        // add SendSimulation method to class for simulation in lablink and self test
        public event EquipmentEvent EquipmentReceive;

        /// <summary>
        /// Raises EquipmentReceive with null arguments and returns false only when nobody
        /// subscribes.
        /// </summary>
        public bool SendSimulation()
        {
            if (this.EquipmentReceive != null)
            {
                this.EquipmentReceive(this, null);

                return true;
            }

            return false;
        }


        /// <summary>
        /// Closes and discards the current port, resets the line, and creates a fresh port.
        /// InitPort runs only if the port part of the configured address (before the colon) equals
        /// an existing port name, ignoring case.
        /// </summary>
        public bool ReConnect()
        {
            bool res = false;

            try
            {
                if (DirectLab.IsOpen)
                {
                    try
                    {
                        DirectLab.Close();
                    }
                    catch (Exception er4)
                    {
                        Console.WriteLine("reConnect.Close: {0}", er4.Message);
                    }
                }

                DirectLab.Dispose();

                //Object type of var lblProvider is ILABProvider
                LABProvider lp = (LABProvider)DataObject;
                // Only the name before the colon is used for the reset and the port match; the
                // full address goes to the mode command and to InitPort.
                string name = lp.LabEqAddress.Split(':')[0];

                // Runs before the new port exists. If it throws, the catch returns false and
                // DirectLab still refers to the disposed instance.
                TryReset(name);


                // The new port starts with LogPath empty and isLogPath false, so frames are not
                // written to log files after a reconnect.
                DirectLab = new LabSerialPort();

                foreach (string portname in DirectLab.getPorts())
                {
                    Console.WriteLine("Reconnect: comport exist: {0}", portname);

                    if (name.ToLower().Equals(portname.ToLower()))
                    {
                        // Applies the line settings with the system mode command, for example
                        // "Mode COM4:9600,n,8,1", before InitPort opens the port.
                        ExecuteCommandSync("Mode " + lp.LabEqAddress);

                        Console.WriteLine("Reconnect: try to use comport: {0}, {1}", lp.LabEqAddress, DirectLab.BaudRate);

                        InitPort(lp.LabEqAddress);
                    }
                }

                // true means only that no exception was thrown; it is also returned when no port
                // name matched and nothing was opened.
                res = true;
            }
            catch (Exception e)
            {
                Console.WriteLine("reConnect.Open: {0}", e.Message);
            }

            return res;
        }


        /// <summary>
        /// Leaves the port and both timers running and only reports success.
        /// </summary>
        public bool Stop()
        {
            return true;
        }

        /// <summary>
        /// After the tester runs on the port, a temporary SerialPort opens it, drains what is
        /// pending and is disposed.
        /// </summary>
        private void TryReset(string portName)
        {
            SerialPortTester.PortResetHelper.Execute(portName);

            // The using block closes the temporary port before a new LabSerialPort opens the same
            // name.
            using (System.IO.Ports.SerialPort wport = new SerialPort(portName))
            {
                wport.ReadTimeout = 100;
                wport.Open();

                wport.ReadExisting();
            }
        }

        private void ExecuteCommandSync(object command)
        {
            try
            {
                // Runs the text through cmd /c. Reading the output to the end waits until the
                // process closes it, and any failure is ignored.
                var procStartInfo = new ProcessStartInfo("cmd", "/c " + command);
                procStartInfo.RedirectStandardOutput = true;
                 procStartInfo.UseShellExecute = false;
                 procStartInfo.CreateNoWindow = true;
             
                var proc = new Process();
                proc.StartInfo = procStartInfo;
                proc.Start();
             
                Console.WriteLine(proc.StandardOutput.ReadToEnd());
            }
            catch (Exception)
            {}
        }

        // By default we use oxfordSCI with COM4, 9600 baudrate, Parity: NONE, DataLen: 8 bits, StopBits 1.

        public PortInfo DefaultPortInfo
        {
            get
            {
                // A new PortInfo is built on every read, so changing it does not affect later
                // reads.
                PortInfo p = new PortInfo();
                p.LabEqAddress = "COM4:9600,n,8,1";
                p.LabPort = -1;

                return p;
            }
        }

        public List<OnDoTranslate> DefaultTranslates
        {
            get
            {
                // A new list is built on every read, so callers may change it freely.
                List<OnDoTranslate> translates = new List<OnDoTranslate>();

                OnDoTranslate translate = new OnDoTranslate();
                translate.FileExtension = "xml";
                translate.XSLFileName = @"data\LabLinkNativSCI.xsl";

                translates.Add(translate);

                return translates;
            }
        }

        public string GetAliasName()
        {
            return "oxfordSCI";
        }

        public string GetPluginName()
        {
            return "oxfordSCI";
        }

        // inform plugin - oxfordSCI
        public string GetPluginDescription()
        {
            return "Oxford SCI Genesis";
        }

        // For support user modifications - ObjectStatus for View
        public int ObjectStatus
        {
            get { return AppStatus; }
        }

        // AnalyzerLabLink tick online support event
        public event EquipmentEvent EquipmentTickAlive;

        public event EquipmentEvent EquipmentReceiveFile;
    }
}
