/*
 * Connects a lab instrument on a serial port to the host through the ILABProvider interface. Start
 * reads the provider held in DataObject, copies its translate definitions, opens a LabPort from
 * the address string and starts two timers: one calls DoSomethingForTest every 20 seconds, the
 * other calls rt_Tick every 1.3 seconds. When LabPort reports a complete message,
 * DirectLab_DataReceived runs it through each translate into the shared DataTrans in _trans and
 * raises EquipmentReceive once per translate. Handlers must read Trans during the event, because
 * the next translate overwrites it. ReConnect rebuilds the port from the same address, and
 * formatData turns comma-separated lines into an XML report.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.IO;
using ZenmeZa;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Xml;
using ObbeTia;

namespace AlvoVo
{
    public class AlvoVo : ILABProvider
    {
        /// <summary>
        /// Static, so it is shared by all instances. While it holds -1, rt_Tick leaves it
        /// unchanged; any other value is incremented on each tick and printed once it passes 1.
        /// </summary>
        private static int timertick = -1;
        /// <summary>
        /// Must be set to a non-null provider before Start or ReConnect, because both read the port
        /// address from it without a fallback.
        /// </summary>
        private object _dataObject;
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

        /// <summary>
        /// formatData uses this as the analyzer name when it is non-empty, and GetAliasName
        /// otherwise.
        /// </summary>
        private string _alias = string.Empty;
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

        private string _labEquipmentName = string.Empty;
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

        private string _login = string.Empty;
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

        private string _password = string.Empty;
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

        private string _url = string.Empty;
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

        /// <summary>
        /// Returns the single DataTrans that DirectLab_DataReceived refills for each translate
        /// before raising EquipmentReceive. It is null until Start creates it.
        /// </summary>
        public DataTrans Trans
        {
            get
            {
                return _trans;
            }
            set
            {
                _trans = value;
            }
        }

        /// <summary>
        /// Cleared as the first step of Start, so getRunIsNeverCalled reports whether Start has run
        /// on this instance.
        /// </summary>
        private bool runIsNeverCalled = true;
        public bool getRunIsNeverCalled() { 
            return this.runIsNeverCalled;
        }

        /// <summary>
        /// ReConnect replaces this with a new LabPort, so InitPort must subscribe to the message
        /// event again on each new instance.
        /// </summary>
        LabPort DirectLab = new LabPort();
        DataTrans _trans;
        string _folder = string.Empty;
        string _logPath = string.Empty;
        /// <summary>
        /// Exposed as ObjectStatus and set to 1 here and in TestStatus.
        /// </summary>
        int AppStatus = 1;
        DateTime ldt = DateTime.MinValue;
        MemoryStream memoryStream = new MemoryStream();
        /// <summary>
        /// Time of the last EquipmentTickAlive raised by TestStatus, used to throttle how often it
        /// fires.
        /// </summary>
        private DateTime sendStatus = DateTime.Now;
        /// <summary>
        /// Filled from the provider's TranslateDocs in Start. Every received message runs through
        /// each entry in list order.
        /// </summary>
        private List<OnDoTranslate> translates = new List<OnDoTranslate>();
        /// <summary>
        /// Turns false as soon as DoSimulation returns false, and after that DoSomethingForTest
        /// stops calling it.
        /// </summary>
        bool CanTest = true;
        DataTools tools = new DataTools();
        /// <summary>
        /// Caches the executing assembly and its version for the start log line and for the version
        /// element in formatData.
        /// </summary>
        public AlvoVo()
        {
            asm = Assembly.GetExecutingAssembly();
            ver = asm.GetName().Version;
        }

        public void Setup(ILABProvider p)
        {

        }

        public bool SendMessage(byte[] bytes) {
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
        /// <summary>
        /// Start either returns true or throws, so this result always matches it.
        /// </summary>
        public bool StartExe()
        {
            Start();
            return true;
        }
        /// <summary>
        /// DataObject must hold an NordeTra.LABProvider, because the cast throws for any
        /// other type. The log path is given to DirectLab before InitPort opens the port, so the
        /// port can log from its first message.
        /// </summary>
        public bool Start()
        {
            this.runIsNeverCalled = false;
            // Combining with an empty second part leaves the executable's directory unchanged. For
            // example, C:\App stays C:\App, and the log path becomes C:\App\Logs\.
            _folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "");
            _logPath = _folder + @"\Logs\";
            // File logging is enabled only if the Logs folder already exists; nothing here creates
            // it.
            isLogPath = System.IO.Directory.Exists(_logPath);
            DirectLab.LogPath = _logPath;
            DirectLab.isLogPath = this.isLogPath;

            TimerCallback timerDelegateStatus = new TimerCallback(DoSomethingForTest);
            // The first status tick comes after 1 second and then every 20 seconds on a
            // thread-pool thread. It can fire while the rest of Start is still opening the port.
            stateTimer = new System.Threading.Timer(timerDelegateStatus, null, 1000,
                                           20000);
            // Created before the port opens, since DirectLab_DataReceived writes into it as soon
            // as a message arrives.
            _trans = new DataTrans();
            NordeTra.LABProvider xp = (NordeTra.LABProvider)this.DataObject;
            if (xp != null)
            {
                // The provider's base path replaces the executable folder as the data folder, but
                // the log path computed above is kept.
                _folder = xp.BasePath;
            }

            Console.WriteLine("Start: {0}, {1}, [{2}], {3}, {4}", DateTime.Now, this.GetType(), this.Alias, ver, asm.FullName);
            Console.WriteLine("Folder: {0}, Logs= {1}", _folder, isLogPath);
            ZenmeZa.CreateClass.Create(_folder + "\\Data", asm);

            // Entries are appended, so a second Start on the same instance makes each translate
            // run twice per message.
            foreach (var tx in xp.TranslateDocs)
            {
                translates.Add(tx);
            }
            foreach (string portName in DirectLab.getPorts())
            {
                Console.WriteLine("{0}, comport exist: {1}", this.GetType(), portName);
            }
            Console.WriteLine("{0}, Try to use comport: {1}", GetType(), xp.LabEqAddress);
            InitPort(xp.LabEqAddress);
            TimerCallback timerDelegate = new TimerCallback(DoEOFTest);
            // rt_Tick runs every 1.3 seconds, starting 1.3 seconds after Start.
            dostateTimer = new System.Threading.Timer(timerDelegate, null, 1300,
                1300);
            return true;
        }

        /// <summary>
        /// Parses PORT:baud,parity,databits,stopbits and applies it to DirectLab, then opens the
        /// port and subscribes to complete messages. For example, COM4:19200,e,7,2 gives COM4 at
        /// 19200 baud with Parity.Even, 7 data bits and StopBits.Two.
        /// </summary>
        private void InitPort(string address) 
        {
            {
                //"COM3:9600,n,8,1"
                string[] addressParts = address.Split(new char[] { ':' });//-- COM3:9600,n,8,1
                // Without exactly one colon the settings are skipped, and the port opens with
                // whatever settings DirectLab already has.
                if (addressParts.Length == 2)
                {
                    try
                    {
                        string[] settings = addressParts[1].Split(new char[] { ',' });
                        // Only a list of exactly four settings is applied; with any other count
                        // the previous values stay.
                        if (settings.Length == 4)
                        {
                            // Settings are applied one at a time. A parse failure midway, such as
                            // non-numeric data bits, leaves the earlier ones applied; the catch
                            // logs it and the port still opens below.
                            DirectLab.BaudRate = Int32.Parse(settings[0]);

                            // Text that matches no case keeps None.
                            string _parity = "None";
                            switch (settings[1].ToLower())
                            {
                                case "n":
                                case "none":
                                    break;
                                case "space":
                                case "s":
                                    _parity = "Space";
                                    break;
                                case "mark":
                                case "m":
                                    _parity = "Mark";
                                    break;
                                case "odd":
                                case "o":
                                    _parity = "Odd";
                                    break;
                                case "even":
                                case "e":
                                    _parity = "Even";
                                    break;
                            }
                            DirectLab.Parity = (Parity)Enum.Parse(typeof(Parity), _parity);

                            DirectLab.DataBits = Int32.Parse(settings[2]);

                            // Text that matches no case keeps One; 1.5 stop bits must be written
                            // as onepointfive.
                            string _StopBits = "One";
                            switch (settings[3].ToLower())
                            {
                                case "1":
                                    break;
                                case "2":
                                    _StopBits = "Two";
                                    break;
                                case "n":
                                case "none":
                                    _StopBits = "None";
                                    break;
                                case "onepointfive":
                                    _StopBits = "OnePointFive";
                                    break;
                            }
                            DirectLab.StopBits = (StopBits)Enum.Parse(typeof(StopBits), _StopBits);
                            Console.WriteLine("{0}.SerialPort('{1}', {2}, {3} , {4}, {5})", GetType(), addressParts[0], DirectLab.BaudRate, DirectLab.Parity, DirectLab.DataBits, DirectLab.StopBits);
                        }
                    }
                    catch (Exception ec)
                    {
                        Console.WriteLine("com settings error: {0}", ec.Message);
                        TracerExtensions.Error(ObbeTia.Logger.Default, ec);
                    }
                }
                // Runs even after a settings error. open wraps a failure in an exception that
                // escapes to Start, or to ReConnect's catch.
                DirectLab.open(addressParts[0]);
                // Each call adds one more handler, so InitPort should run only once per LabPort
                // instance; otherwise every message is delivered more than once.
                DirectLab.LabPort_DataReceived += new SerialDataReceivedEventHandler(DirectLab_DataReceived);
            }
        }
        private bool isLogPath = false;
        /// <summary>
        /// This is a System.Threading.Timer callback, so EquipmentTickAlive handlers run on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        public void DoEOFTest(object stateInfo)
        {
            rt_Tick(null, null);
        }
        private void rt_Tick(object sender, EventArgs e)
        {
            Console.WriteLine("{0}, tick={1}", GetType(), timertick);
            if (EquipmentTickAlive != null)
                EquipmentTickAlive(this, e);
            if (timertick != -1)
                timertick++;
            if (timertick > 1)
            {
                Console.WriteLine(" tick={0}", timertick);
            }
        }
        private void treaddata(string buffer)
        {
        }

        /// <summary>
        /// Copies in 8192-byte blocks until Read returns 0. Neither stream is closed or rewound.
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
        /// <summary>
        /// Raises EquipmentTickAlive at most once per throttle window, and marks AppStatus as
        /// running whether or not it fires.
        /// </summary>
        private void TestStatus(SerialDataReceivedEventArgs e)
        {
            DateTime now = DateTime.Now;
            TimeSpan ts = now.Subtract(this.sendStatus);
            try
            {
                // ts.Seconds is only the seconds component (0-59), not the total elapsed time. A
                // 3-second gap raises the event, while a 61-second gap gives 1 and does not.
                if (EquipmentTickAlive!= null && ts.Seconds > 2)
                {
                    this.sendStatus = DateTime.Now;
                    EquipmentTickAlive(this, e);
                }
                this.AppStatus = 1;
            }
            catch (Exception ec)
            {
                Console.WriteLine("TestStatus: {0}", ec.Message);
            }
        }
        /// <summary>
        /// Sums all bytes, keeps the low byte, negates it modulo 256 and compares the unpadded
        /// uppercase hex with port.HEXCheckSum. For bytes 0x01 and 0x02 the sum is 3, its negation
        /// is 0xFD and the text is FD; a result of 0x0A prints as A.
        /// </summary>
        private bool calcCheckSum(LabPort port, byte[] buffer)
        {
            long count = 0;
           foreach (byte b in buffer)
           {
              count += b;
           } 
            byte control = (byte)(count % 256);
            byte neg = (byte)(0 - control);
            string chk =  String.Format("{0:X}", neg);
            Console.WriteLine("CALC chesksum=[{0}]=[{1}]", chk, port.HEXCheckSum);
            if (port.HEXCheckSum.Equals(chk))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Receives a complete message from LabPort and runs it through every translate in turn.
        /// After each one it raises EquipmentReceive with the result held in _trans.
        /// </summary>
        void DirectLab_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            LabPort port = null;
            // The cast fails only when something other than a LabPort raises the event, and then
            // nothing is processed.
            try
            {
                port = (LabPort)sender;
            }
            catch (Exception ec)
            {
                Console.WriteLine("AlvoVo com.error: {0}", ec.Message);
                TracerExtensions.Error(ObbeTia.Logger.Default, ec);
            }
            if (port != null)
            {
                try
                {
                    // Bytes returns a new array copied from the port's last complete message.
                    var buffer = port.Bytes;
                    if (buffer.Length > 0)
                    {
                        Console.WriteLine("AlvoVo RS232: bytes: {0}, {1}", buffer.Length, DateTime.Now);
                        Logger.Default.Information(String.Format("[AlvoVo.DataReceived] - received bytes :{0}", buffer.Length));
                        foreach (var tr in translates)
                        {
                            // A failing translate is logged, and the loop continues with the next
                            // one.
                            try
                            {
                                _trans.Bytes = tr.Process(buffer);
                                _trans.requisitionid = tr.requisitionid;
                                _trans.FileExtension = tr.FileExtension;
                                // A fresh GUID per result gives each output file a unique name.
                                _trans.FileName = Guid.NewGuid().ToString();
                                // SubPath is overwritten only when non-empty, so an empty one
                                // keeps the SubPath left by the previous translate in the shared
                                // _trans.
                                if (tr.SubPath.Length > 0)
                                    _trans.SubPath = tr.SubPath;
                                EquipmentReceive(this, null);
                            }
                            catch (Exception ec)
                            {
                                Logger.Default.Information("[AlvoVo.DataReceived] -- Exception");
                                Console.WriteLine("AlvoVo transmit.error#2: {0}", ec.Message);
                                TracerExtensions.Error(ObbeTia.Logger.Default, ec);
                            }
                        }
                    }

                }
                catch (Exception ec)
                {
                    Console.WriteLine("AlvoVo transmit.error#1: {0}", ec.Message);
                    TracerExtensions.Error(ObbeTia.Logger.Default, ec);
                }
            }
        }

        /// <summary>
        /// Builds an XML report from UTF-8 text split on CRLF. The first line holds comma-separated
        /// sample fields, and each later non-blank line holds one analyte. Fields are named by
        /// position, and extras are named H_ plus their index. Fewer than three lines give an empty
        /// string: H,1 CRLF A,2 yields nothing, but adding a trailing CRLF yields a report.
        /// </summary>
        public string formatData(byte[] buffer) {
            string format = "";
            string[] header = new string[]{"MessageType","SequenceNumber","InstrumentID","InstrumentNumber","SampleID","Species","TestNumber","Date","Time","SampleType"};
            string[] analyte = new string[] { "TestID", "Result", "Flags", "Units", "Status", "ErrorCodeID" };
            // The pattern splits only on CRLF pairs, so lines separated by a lone LF stay joined
            // in one field.
            string[] lines = Regex.Split(Encoding.UTF8.GetString(buffer), "\r\n");
            if (lines.Length > 2)
            {
                string[] headerFields = lines[0].Split(new char[] { ',' });
                format += "<data>\r\n";
                format += String.Format("<{0}>{1}</{0}>\r\n", "version", ver);
                format += String.Format("<{0}>{1}</{0}>\r\n", "class", GetPluginName());
                format += String.Format("<{0}>{1}</{0}>\r\n", "reportDate", DateTime.Now.ToShortDateString());
                format += String.Format("<{0}>{1}</{0}>\r\n", "reportTime", DateTime.Now.ToShortTimeString());
                format += "<analyzerInfo>\r\n";
                format += String.Format("  <{0}>{1}</{0}>\r\n", "name", Alias.Length>0?Alias:GetAliasName());
                format += "  <serialNumber>9999.9999</serialNumber>\r\n";
                format += "  <softwareVersion>9999.9999</softwareVersion>\r\n";
                format += "</analyzerInfo>\r\n";

                format += " <records>\r\n";
                format += "  <result>\r\n";
                format += "    <sampleInfo>\r\n";
                for (int i = 0; i < headerFields.Length; i++)
                {
                    // For example, an eleventh header field (index 10) becomes element H_10.
                    String hname = i < header.Length ? header[i] : "H_" + i.ToString();                  
                    format += String.Format("        <{0}>{1}</{0}>\r\n", hname, xmlConvert(headerFields[i]), hname);
                }
                format += "    </sampleInfo>\r\n";
                format += "    <analyteResults>\r\n";
                for (int i = 1; i < lines.Length; i++)
                {
                    // Empty or whitespace-only lines are skipped, including the empty piece left
                    // after a final CRLF.
                    if (lines[i].TrimStart(new char[] {} ).Trim().Length > 0)
                    {
                        string[] analyteFields = lines[i].Split(new char[] { ',' });
                        format += "        <analyte>\r\n";
                        for (int j = 0; j < analyteFields.Length; j++)
                        {
                            String aname = j < analyte.Length ? analyte[j] : "H_" + j.ToString();
                            format += String.Format("          <{0}>{1}</{0}>\r\n", aname, xmlConvert(analyteFields[j]), aname);
                        }
                        format += "        </analyte>\r\n";
                    }
                }
                format += "    </analyteResults>\r\n";
                format += " </result>\r\n";
                format += " </records>\r\n";
                format += "</data>\r\n";
            }
            return format;
        }

        /// <summary>
        /// Escapes a field for element content by writing it into a temporary XML document and
        /// reading back the element's InnerXml, so a&lt;b comes back as a&amp;lt;b. Leading and
        /// trailing whitespace is removed.
        /// </summary>
        private String xmlConvert(String value) { 
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, null);
            writer.WriteStartDocument();
            writer.WriteStartElement("value");
            writer.WriteString(value.TrimStart(new char[] { }).Trim());
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();

            XmlDocument doc = new XmlDocument();
            // Rewinds before loading, because writing leaves the position at the end of the
            // stream.
            stream.Position = 0;
            doc.Load(stream);
            return doc.GetElementsByTagName("value")[0].InnerXml; 
        }

        /// <summary>
        /// 20-second timer callback. While a receive handler is attached, it asks DoSimulation to
        /// run and keeps going only while that returns true.
        /// </summary>
        public void DoSomethingForTest(object stateInfo)
        {
            Console.WriteLine("DoSomethingForTest.[{0}] Process tick:{1}. {2}", Alias, GetType(), DateTime.Now);
            if (EquipmentReceive != null && CanTest)
            {
                CanTest = tools.DoSimulation(this);
            }
        }

        /// <summary>
        /// Raises EquipmentReceive with whatever _trans currently holds, and returns false when no
        /// handler is attached.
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
        /// Closes and disposes the current port, resets the hardware port, then builds a new
        /// LabPort. InitPort is called only for a system port name equal, ignoring case, to the
        /// port part of the configured address (before the colon). The result is true whenever no
        /// exception escapes, even if nothing matched.
        /// </summary>
        public bool ReConnect()
        {
            bool result = false;
            try
            {
                // Close is attempted only on an open port. A failure there is logged but does not
                // stop the rebuild.
                if (DirectLab.IsOpen)
                {
                    try
                    {
                        DirectLab.Close();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("reConnect.Close: {0}", ex.Message);
                    }
                }
                DirectLab.Dispose();
                NordeTra.LABProvider xp = (NordeTra.LABProvider)this.DataObject;
                // The port name is the text before the first colon, for example COM5 from
                // COM5:9600,n,8,1.
                string name = xp.LabEqAddress.Split(new char[] { ':' })[0];
                // If this throws, the outer catch returns false and DirectLab is left as the
                // disposed instance.
                TryReset(name);
                DirectLab = new LabPort();
                foreach (string portName in DirectLab.getPorts())
                {
                    Console.WriteLine("Reconnect: comport exist: {0}", portName);
                    if (name.ToLower().Equals(portName.ToLower()))
                    {
                        // The whole configured address is passed to the cmd Mode command before
                        // InitPort opens the port.
                        ExecuteCommandSync("Mode " + xp.LabEqAddress);
                        Console.WriteLine("Reconnect: try to use comport: {0}, {1}", xp.LabEqAddress, DirectLab.BaudRate);
                        InitPort(xp.LabEqAddress);
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("reConnect.Open: {0}", ex.Message);
            }
            return result;
        }
        public bool Stop()
        {
            return true;
        }
        /// <summary>
        /// Runs PortResetHelper.Execute for the port, then opens it briefly, discards any buffered
        /// input and closes it through the using block. It throws if the port cannot be opened.
        /// </summary>
        private void TryReset(String portName)
        {
            SerialPortTester.PortResetHelper.Execute(portName);
            using (SerialPort port = new SerialPort(portName))
            {
                port.ReadTimeout = 100;
                port.Open();
                port.ReadExisting();
            }
        }
        /// <summary>
        /// Runs the text through cmd /c without a window and prints its standard output. ReadToEnd
        /// blocks until the process closes that output. Errors from starting the process are caught
        /// and not reported.
        /// </summary>
        private void ExecuteCommandSync(object command)
        {
            try
            {
                ProcessStartInfo procStartInfo = new ProcessStartInfo("cmd", "/c " + command);
                procStartInfo.RedirectStandardOutput = true;
                procStartInfo.UseShellExecute = false;
                procStartInfo.CreateNoWindow = true;
                Process proc = new Process();
                proc.StartInfo = procStartInfo;
                proc.Start();
                Console.WriteLine(proc.StandardOutput.ReadToEnd());
            }
            catch (Exception objException)
            {
            }
        }
        /// <summary>
        /// Returns a new PortInfo on each call, with an address in the format InitPort parses and
        /// LabPort set to -1.
        /// </summary>
        public PortInfo DefaultPortInfo
        {
            get
            {
                return new PortInfo
                {
                    LabEqAddress = "COM9:9600,n,8,1",
                    LabPort = -1
                };
            }
        }

        /// <summary>
        /// One translate that writes .xml files through data\AlvoVo.xsl. The stylesheet path is
        /// relative.
        /// </summary>
        public List<OnDoTranslate> DefaultTranslates
        {
            get
            {
                List<OnDoTranslate> result = new List<OnDoTranslate>();
                OnDoTranslate translate = new OnDoTranslate();
                translate.FileExtension = "xml";
                translate.XSLFileName = @"data\AlvoVo.xsl";
                result.Add(translate);
                return result;
            }
        }

        public string GetAliasName()
        {
            return "AlvoVo";
        }
        public string GetPluginName()
        {
            return "AlvoVo";
        }

        public string GetPluginDescription()
        {
            return "RS232 Template";
        }

        /// <summary>
        /// Raised with null event args; handlers read the message from Trans.
        /// </summary>
        public event EquipmentEvent EquipmentReceive;

        public int ObjectStatus {
            get
            {
                return AppStatus;
            }
        }
        /// <summary>
        /// Raised by rt_Tick with null args and by TestStatus with the serial event args.
        /// </summary>
        public event EquipmentEvent EquipmentTickAlive;

        public event EquipmentEvent EquipmentReceiveFile;

        /// <summary>
        /// The timers are held in fields so they stay referenced and are not garbage collected
        /// while running.
        /// </summary>
        System.Threading.Timer stateTimer;
        System.Threading.Timer dostateTimer;
        System.Reflection.Assembly asm;
        System.Version ver;
    }

    /// <summary>
    /// Holds start, end and length positions, a validity flag that defaults to true, and an 8-byte
    /// crc array.
    /// </summary>
    public class Segment
    {
        public int start;
        public int end;
        public int len;
        public bool Valid = true;
        public byte[] crc = new byte[8];
    }
}
