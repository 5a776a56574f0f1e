/*
 * Runs a Windows Forms screen that exchanges XML messages with IVLS through the ActiveX control
 * axIDEXXClient1. Form1_Load registers or reuses ThisID and starts the client. It then starts
 * connectTimer, which polls GetApplications every 3 s to find IVLSID and raise connect events, and
 * resendTimer, which re-sends unacknowledged requests from _sendList. Outgoing census and
 * work-request messages follow one path: a template goes through getData, mapData fills it from
 * blMapping, and sendData queues and sends it. Incoming messages are flattened into a key
 * dictionary in axIDEXXClient1_MessageReceived. An acknowledgement marks the matching queued
 * request Success; any other message is saved and answered with an ack.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;
using BL;
using System.Text;
using AxIDEXXClientLib;
using ZenmeZa;
using System.Linq;
using System.Timers;
using Logger = NSIdexxInterLink.Logger;

namespace NS_PIMA_Idexx
{
    /// <summary>
    /// Holds the client session, the outgoing request queue and the status lights in one form.
    /// Several members run on timer threads, so UI work from them goes through Invoke.
    /// </summary>
    public class PIMSScr : Form
    {
        #region Interal varible 
        /// <summary>
        /// Holds the three window icons loaded in Form1_Load, in the order nsg, nsy, ns, at indexes
        /// 0, 1 and 2. resendTimer_Elapsed compares this.Icon against these instances by reference.
        /// </summary>
        private List<Icon> thisImageList = new List<Icon>();
        /// <summary>
        /// Directory of the running executable, set on every call of Form1_Load.
        /// </summary>
        private string _folder = string.Empty;
        /// <summary>
        /// Four 70x70 tiles cut from the embedded onoff.jpg, indexed by AppStatus values 0 to 3.
        /// </summary>
        private Image[] AppImage = new Image[4];
        /// <summary>
        /// Patient, client and doctor values that mapData copies into outgoing templates. They are
        /// filled from the UI by mapUIToClass or from incoming data by SendMessageToEQ.
        /// </summary>
        BLMapping blMapping = new BLMapping();
        /// <summary>
        /// Only v_ValidationEventHandler writes this flag, and it only sets it to false. Once a
        /// validation event fires, every later message is reported as invalid.
        /// </summary>
        bool isValid = true;
        /// <summary>
        /// Guards the one-time part of Form1_Load, because that method runs from both Start and the
        /// Load event.
        /// </summary>
        bool isOnLoad = false;
        /// <summary>
        /// Startup directory with a trailing backslash. Every Temp, Data and PDF folder in this
        /// class is built by appending to this value.
        /// </summary>
        string path = string.Empty;
        /// <summary>
        /// Outgoing requests awaiting acknowledgement. Entries are never removed here:
        /// acknowledgements set Success and deletes set Deleted, and the resend check skips such
        /// entries.
        /// </summary>
        private List<NSIdexxExchange.IdexxV2> _sendList = new List<NSIdexxExchange.IdexxV2>();
        /// <summary>
        /// All three timers are System.Timers.Timer, so their Elapsed handlers run on thread-pool
        /// threads, not the UI thread.
        /// </summary>
        System.Timers.Timer resendTimer = new System.Timers.Timer();
        System.Timers.Timer connectTimer = new System.Timers.Timer();
        System.Timers.Timer lightTimer = new System.Timers.Timer();
        /// <summary>
        /// Application ID of the IVLS peer. It is set by connectTimer_Elapsed from GetApplications
        /// and by incoming messages carrying from_application_id; an empty value means no peer is
        /// known yet.
        /// </summary>
        string IVLSID = string.Empty;
        /// <summary>
        /// This client's registration ID. When it is null, empty or the empty-Guid string,
        /// Form1_Load gets a new one from Register.
        /// </summary>
        public string ThisID = null;
        /// <summary>
        /// Also indexes AppImage, so only values 0 to 3 are valid.
        /// </summary>
        public int AppStatus = 0; // 0 = off, 1= on , 2 = started, 3 = started connected
        #endregion

        #region Start and stop
        /// <summary>
        /// Builds the controls and then calls Start. Any exception shows a message box and exits
        /// the application, so a failed control setup never leaves a half-built form running.
        /// </summary>
        void Init()
        {
            try
            {
                InitializeComponent();
                Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Main error");
                Application.Exit();
            }

        }
        /// <summary>
        /// Creates the form with no preset ID, so Form1_Load registers a new one.
        /// </summary>
        public PIMSScr()
        {
            Init();
        }

        /// <summary>
        /// Reuses an existing registration ID; passing an empty string or the empty-Guid string
        /// still triggers a new Register call.
        /// </summary>
        public PIMSScr(string id)
        {
            ThisID = id;
            Init();
        }

        /// <summary>
        /// Runs Form1_Load before the form is shown. Failures are logged and written to a fresh
        /// idexx_dump_&lt;guid&gt;.log in the current directory instead of being rethrown, so
        /// construction continues without a working client.
        /// </summary>
        public void Start()
        {
            try { 
                // InitializeComponent also wires Load to Form1_Load, so this method runs a second
                // time when the form is shown; isOnLoad stops the second run after the image
                // setup.
                Form1_Load(null, null);
            }
            catch(Exception ex)
            {
                Logger.Default.Error(ex);
                try
                {
                    // A new Guid per file means repeated failures never overwrite each other's
                    // dump.
                    using (StreamWriter sw = new StreamWriter("idexx_dump_" + Guid.NewGuid().ToString() + ".log"))
                    {
                        Console.WriteLine($"NS_PIMS.Start error.100: {DateTime.Now}, {ex.Message}");
                        sw.WriteLine($"NS_PIMS.Start error.100: {DateTime.Now}, {ex.Message}");
                    }
                } catch (Exception ex2)
                {
                    Console.WriteLine($"NS_PIMS.Start error.101: {DateTime.Now}, {ex2.Message}");
                }
            }
        }

        #endregion 

        #region Events and handlers
        /// <summary>
        /// OnData passes the raw result XML string as the sender and null event args. OnDataFile
        /// passes the received file's full path as the sender. Subscribers must cast sender
        /// accordingly.
        /// </summary>
        public event EventHandler OnData;
        public event EventHandler OnDataFile;
        public event EventHandler OnConnect;
        public event EventHandler OnDisconnect;
        /// <summary>
        /// OnStatusChange passes the boxed AppStatus int as the sender.
        /// </summary>
        public event EventHandler OnStatusChange;
        /// <summary>
        /// Last reported connection state; connectTimer_Elapsed compares against it so OnConnect
        /// and OnDisconnect fire only on a change.
        /// </summary>
        private bool _connectStatus = false;
        /// <summary>
        /// Tick counter that throttles the resend console trace to one line every twelve
        /// resendTimer ticks.
        /// </summary>
        private int writeToConsole = 0;
        /// <summary>
        /// Sequence number for saved acknowledgement files; wraps after 25 so at most 26
        /// Ack_FromIVLS files exist.
        /// </summary>
        private int tempFileId = 0;

        #endregion 

        #region   Main Form  (load,timer)

        /// <summary>
        /// Returns a new bitmap holding only cropArea of img; the rectangle must lie inside the
        /// image or Clone throws.
        /// </summary>
        private Image cropImage(Image img, Rectangle cropArea)
        {
            Bitmap bmpImage = new Bitmap(img);
            return bmpImage.Clone(cropArea, bmpImage.PixelFormat);
        }

        /// <summary>
        /// Shows or hides the form from any thread by marshalling onto the UI thread when needed;
        /// exceptions are only written to the console.
        /// </summary>
        public void VISNU(bool show)
        {
            Console.WriteLine("VISNU: Start");
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(
                    delegate ()
                    {
                        this.Visible = show;
                    }));
                }
                else
                {
                    this.Visible = show;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"VISNU: {ex.ToString()}");
            }
            Console.WriteLine("VISNU: Slut");
        }


        /// <summary>
        /// Prepares images, registration, client events, icons, message-ID counter, templates and
        /// timers. Steps before the isOnLoad check repeat on every call; the rest runs once per
        /// form.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Resets blMapping to its default field values before any message is built.
            blMapping.Default();

            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = $"{this.GetType().Namespace}.onoff.jpg";
            var stream = assembly.GetManifestResourceStream(resourceName);
            Image oneImage = Image.FromStream(stream);
            // Cuts the 140x140 image into quadrants. Index 0 is the top-left tile, 1 bottom-left,
            // 2 bottom-right and 3 top-right, matching AppStatus 0 off, 1 on, 2 started and 3
            // connected.
            AppImage[0] = cropImage(oneImage, new Rectangle(0,0,70,70));
            AppImage[1] = cropImage(oneImage, new Rectangle(0, 70, 70, 70));
            AppImage[2] = cropImage(oneImage, new Rectangle(70, 70, 70, 70));
            AppImage[3] = cropImage(oneImage, new Rectangle(70, 0, 70, 70));
            pbStatus.Image = AppImage[1];

            // GetDirectoryName returns the folder of the executable, and combining it with an
            // empty string leaves it unchanged.
            var av = Application.ExecutablePath;
            _folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(av), "");
            // Everything below must not run twice, or the handlers would be attached twice and
            // each message handled twice.
            if (isOnLoad) return;

            isOnLoad = true;


            // Appends the assembly version once; the guard above prevents " / ver. x" being added
            // again.
            this.Text = this.Text + " / ver. " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Application.StartupPath has no trailing backslash, so one is added to allow plain
            // string concatenation of subfolders.
            path = Application.StartupPath + @"\";

            Console.WriteLine("");
            Console.WriteLine($"RUN: {this.GetType()}, path  ={path}");
            Console.WriteLine($"RUN: {this.GetType()}, folder={_folder}");

            // The handlers are attached before Start so no message or error raised during startup
            // is missed.
            axIDEXXClient1.MessageReceived += axIDEXXClient1_MessageReceived;
            axIDEXXClient1.FileReceived += axIDEXXClient1_FileReceived;
            axIDEXXClient1.ErrorOccured += axIDEXXClient1_ErrorOccured;

            // ThisID is null when the parameterless constructor was used. In both branches a blank
            // ID leads to a fresh Register call whose result becomes ThisID.
            if (ThisID != null)
            {
                if (ThisID.Length == 0 || ThisID.Equals(Guid.Empty.ToString()))
                {
                    ThisID = axIDEXXClient1.Register();
                    Logger.Default.Information($"[PimsScr.Form_Load] -- IDEXXClient Register 1, ThisID: {ThisID}");
                }
            }
            else
            {
                ThisID = axIDEXXClient1.Register();
                Logger.Default.Information($"[PimsScr.Form_Load] -- IDEXXClient Register 2, ThisID: {ThisID}");
            }
            
            Console.WriteLine("");
            Console.WriteLine($"IDEXXClient ID: {ThisID}");

            // Starts the client under the fixed name "VetVis" with the ID decided above;
            // rToolStripMenuItem_Click repeats this call to reconnect.
            axIDEXXClient1.Start(ThisID, "VetVis");
            Logger.Default.Information($"[PimsScr.Form_Load] -- IDEXXClient Start, name: VetVis");

            label1.Text = ThisID;


            // Loads three embedded icons. Each assignment to this.Icon replaces the previous one,
            // so the window ends on ns.ico, which is thisImageList[2].
            foreach (string ico in new string[] { "nsg.ico", "nsy.ico", "ns.ico" })
            {
                resourceName = $"{this.GetType().Namespace}.{ico}";
                stream = assembly.GetManifestResourceStream(resourceName);
                this.Icon = new Icon(stream);
                thisImageList.Add(this.Icon);
            }


            // Restores the outgoing message-ID counter saved by OnClosed, so numbering continues
            // across runs.
            IdexxXML.setMessageId(NS_PIMA_Idexx.Properties.Settings.Default.message_id);
            // Prepares the templates that getData later reads through TCensusNotice,
            // TCreateWorkRequest and TDeleteWorkRequest.
            NSIdexxExchange.IdexxV2Template.Create(path);
            
            // Both timers tick every 3000 ms and run independently; the first connection check
            // happens 3 s after load.
            connectTimer.Interval = 3000; // ms
            connectTimer.Elapsed += this.connectTimer_Elapsed;
            connectTimer.Start();

            resendTimer.Interval = 3000; // ms
            resendTimer.Elapsed += this.resendTimer_Elapsed;
            resendTimer.Start();

            // 3000 / 5 gives 600 ms. lightTimer is not started here; connectTimer_Elapsed enables
            // it on each tick so the light blinks briefly.
            lightTimer.Interval = connectTimer.Interval / 5;
            lightTimer.Elapsed += this.lightTimer_Elapsed;

            Console.WriteLine($"{this.GetType()} onLoad");
        }

        /// <summary>
        /// One-shot repaint: shows the tile for the current AppStatus, then disables itself until
        /// the next connect tick enables it again.
        /// </summary>
        private void lightTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(
                   delegate ()
                   {
                       pbStatus.Image = AppImage[AppStatus];
                   }));
            }
            else
            {
                pbStatus.Image = AppImage[AppStatus];
            }
            // Disabling here makes the timer fire once per enable rather than every 600 ms.
            lightTimer.Enabled = false;
        }
        /// <summary>
        /// Closes the form only when called from a non-UI thread; called on the UI thread it does
        /// nothing.
        /// </summary>
        public void CloseNow()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(
                    delegate ()
                    {
                        this.Close();
                    }));
            }
        }
        /// <summary>
        /// Polls the client for known applications every 3 s. It sets IVLSID and AppStatus, raises
        /// OnConnect or OnDisconnect on a state change, and raises OnStatusChange on every tick.
        /// </summary>
        private void connectTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool connected = false;
            // Shows the "on" tile first; 600 ms later lightTimer paints the final status (2 or 3)
            // decided below, which produces the blink.
            AppStatus = 1;
            lightTimer.Enabled = true;
            if (this.InvokeRequired)
            {            
                this.Invoke(new MethodInvoker(
                   delegate ()
                   {
                       pbStatus.Image = AppImage[1]; // will not sat off
                   }));
            }
            else
            {
                pbStatus.Image = AppImage[1];
            }
            // Defaults so the console line below has text even when the call throws or returns
            // nothing.
            string lastError = "N/A";
            string upMsg = "Not found";
            try
            {
                // GetApplications returns a COM array. Each element's ID, Name, Address and
                // Version are read by late-bound reflection, because the element type is not used
                // as a typed object here.
                Array array = (Array)axIDEXXClient1.GetApplications();
                lastError = axIDEXXClient1.GetLastErrorMessage();
                if (array.Length > 0)
                {
                    // Reads the element at index 1 of the returned array; the ID found there
                    // becomes IVLSID even when it is empty.
                    object obj = array.GetValue(1);
                    string id = (string)obj.GetType().InvokeMember("ID", System.Reflection.BindingFlags.GetProperty, null, obj, null);
                    string name = (string)obj.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, obj, null);
                    string address = (string)obj.GetType().InvokeMember("Address", System.Reflection.BindingFlags.GetProperty, null, obj, null);
                    int version = (int)obj.GetType().InvokeMember("Version", System.Reflection.BindingFlags.GetProperty, null, obj, null);
                    IVLSID = id;
                    // Only a non-empty ID counts as connected. The label is updated through Invoke
                    // because this runs on a timer thread.
                    if (id.Length > 0)
                    {
                        if (this.label4.InvokeRequired)
                        {
                            label4.Invoke(new MethodInvoker(
                            delegate ()
                            {
                                label4.Text = IVLSID;
                            }));
                        }
                        else
                        {
                            label4.Text = IVLSID;
                        }

                        connected = true;
                    }
                    upMsg = String.Format("ID:{0}, Name:{1}, Address:{2}, Version:{3}", id, name, address, version);
                }
                 Logger.Default.Information($"[PIMSScr.ConnectionTimer_Elapsed] - IVLSID: {IVLSID}");
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex);
                Console.WriteLine($"ja.Error: {ex.Message}");
            }
            
            Console.WriteLine($"{this.GetType()} Try get GetApplications ID={upMsg}, [err:{lastError}]");

            // AppStatus 3 means started and connected, 2 means started without a peer; 1 is only
            // the transient value set at the top of this method.
            if (connected)
            {
                AppStatus = 3; // on connected
            }
            else
            {
                AppStatus = 2; // on
            }

            // Edge detection. The first tick that sees a peer raises OnConnect, and the first tick
            // that loses it raises OnDisconnect. Steady states raise neither.
            if (connected && !_connectStatus)
            {
                // connect
                _connectStatus = connected;
                if (OnConnect != null)
                {
                    OnConnect(this, e);
                    Console.WriteLine($"{this.GetType()}, OnConnect");
                }
            }
            else if (!connected && _connectStatus)
            {
                _connectStatus = connected;
                if (OnDisconnect != null)
                {
                    OnDisconnect(this, e);
                    Console.WriteLine($"{this.GetType()}, OnDisconnect");
                }
            }
            // Fires every tick whatever the state, with the status number as the sender.
            if (OnStatusChange != null) OnStatusChange(AppStatus, e);
        }
#endregion 

        /// <summary>
        /// Re-sends at most one pending request per tick, then toggles the window icon so it blinks
        /// while the timer runs.
        /// </summary>
        private void resendTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Counter trace: values 0 to 11 pass silently; at 11 a line is printed and the counter
            // restarts at -1+1 = 0. One line appears every 12 ticks, about every 36 s.
            if (writeToConsole > 10)
            {
                Console.WriteLine($"Check resend: {this.GetType()}, {DateTime.Now.ToLongTimeString()}");
                writeToConsole = -1;
            }
            writeToConsole++;
            try { 
                bool resend = false;
                // Iterates over a snapshot so the list can grow from other handlers without
                // breaking the loop.
                foreach ( NSIdexxExchange.IdexxV2 request in _sendList.ToArray())
                {
                    // A request qualifies while it has tries left, is not acknowledged, has no
                    // error and is still Active. The resend flag stops after the first qualifying
                    // request, so later ones wait for following ticks.
                    if (request.CurrentResend < request.MaxResend && !request.Success
                        && request.ErrorId == 0 && request.Deleted==NSIdexxExchange.DeleteState.Active && !resend)
                    {
                        resend = true;
                        // The post-increment logs the old count and then raises it. Example with
                        // MaxResend 3 and a request queued with CurrentResend 1: tick one logs 1
                        // and sets 2; tick two logs 2, sets 3 and logs the give-up line; later
                        // ticks skip it.
                        Console.WriteLine($"resend: {DateTime.Now.ToLongTimeString()}, {request.MessageId}, {request.CurrentResend++}");
                        axIDEXXClient1.SendData(request.XML);
                        if (request.CurrentResend == request.MaxResend)
                        {
                            Log($"Give up on {request.MessageId}, {request.RequisitionNumber}, ACK not Received");
                        }
                    }
                }
            } catch (Exception ex)
            {
                Logger.Default.Error(ex);
                Console.WriteLine($"resetTimer error: {ex.Message}");
            }

            try
            {
                // The icon swap runs only through Invoke. When the handler is already on the UI
                // thread the icon stays as it is.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(
                    delegate ()
                    {
                    // Alternates between the ns icon and a status icon: nsg when an IVLS ID is
                    // known, nsy when it is empty.
                    if (this.Icon == thisImageList[2])
                    {
                        if (IVLSID.Length > 0)
                        {
                            this.Icon = thisImageList[0];
                        }
                        else
                        {
                            this.Icon = thisImageList[1];
                        }
                    }
                    else
                    {
                        this.Icon = thisImageList[2];
                    }
                    }));
                }
            } catch (Exception ex)
            {
                Logger.Default.Error(ex);
            }
        }

        /// <summary>
        /// Appends msg to listBox1 from any thread and echoes it to the console.
        /// </summary>
        private void Log(string msg)
        {
            if (listBox1.InvokeRequired)
            {
                listBox1.Invoke(new MethodInvoker(
                delegate ()
                {
                    this.listBox1.Items.Add(msg);
                }));
            }
            else
            {
                this.listBox1.Items.Add(msg);
            }
            Console.WriteLine($"Log.{this.GetType()}, {msg}");
        }


        /// <summary>
        /// Flips btnResult between WhiteSmoke and Green to signal message activity. The flip
        /// happens only inside the Invoke branch, that is, when called off the UI thread.
        /// </summary>
        void toggle()
        {
            if (this.btnResult.InvokeRequired)
            {
                btnResult.Invoke(new MethodInvoker(
                delegate ()
                {
                    {
                        if (this.btnResult.BackColor == Color.WhiteSmoke)
                        {
                            this.btnResult.BackColor = Color.Green;
                        }
                        else
                        {
                            this.btnResult.BackColor = Color.WhiteSmoke;
                        }
                    }
                }));
            }
 
        }

        /// <summary>
        /// Stops polling and resending, unregisters ThisID from the client, then saves the current
        /// message-ID counter to user settings so the next run continues the sequence.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            resendTimer.Stop();
            connectTimer.Stop();
            try
            {
                Logger.Default.Error($"[PIMSScr.OnClosed] -- IDEXXClient Unregister");
                // A failed Unregister is logged but does not stop the counter being saved below.
                axIDEXXClient1.Unregister(ThisID);
            }
            catch (Exception _ex)
            {
                Console.WriteLine("OnClosed error: {0}", _ex.Message);
                Logger.Default.Error($"[PIMSScr.OnClosed] -- Exception");
                Logger.Default.Error(_ex);
            }
            // Pairs with setMessageId in Form1_Load; without this save the next run would restart
            // from the stored value and could reuse IDs.
            NS_PIMA_Idexx.Properties.Settings.Default.message_id = IdexxXML.getMessageId();
            NS_PIMA_Idexx.Properties.Settings.Default.Save();
        }
        
        /// <summary>
        /// Writes each client error to its own err_&lt;guid&gt;.log file under Temp, creating the
        /// folder first.
        /// </summary>
        private void axIDEXXClient1_ErrorOccured(object sender, _DIDEXXClientEvents_ErrorOccuredEvent e)
        {
            Logger.Default.Error($"[PIMSScr.ErrorOccured] -- IDEXXClient Error: Nr: { e.number}, Desc: { e.description}");
            string folder = (path + @"Temp\");
            if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
            using (StreamWriter errorsw = new StreamWriter(folder + "err_" + Guid.NewGuid().ToString() + ".log"))
            {
                errorsw.WriteLine("{0}, {1}, {2}", DateTime.Now, e.number, e.description );
            }
        }

        /// <summary>
        /// Handles one incoming message. It flattens the XML into allKeys and updates the labels.
        /// An Acknowledgement marks the matching queued requests Success; any other type is saved
        /// under Data, answered with an ack, and raised as OnData when its type is Result.
        /// </summary>
        private void axIDEXXClient1_MessageReceived(object sender, _DIDEXXClientEvents_MessageReceivedEvent e)
        {
            // The current directory is switched to the startup folder during processing and
            // restored at the end, because the catch below swallows errors before the restore
            // line.
            string curDir = Directory.GetCurrentDirectory();

            Logger.Default.Information("[PIMSScr.MessageReceived] -- IDEXXClient MEssage Received");
            try {
                Console.WriteLine("Modtaget fra IVLS:{0}", sender);
                string data = e.message;
                Console.WriteLine("Data:{0}", data);

                // Called at the start and end of handling so btnResult flips colour twice per
                // message.
                toggle();

                // Create an XML reader for this file.
                XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(data));

                Directory.SetCurrentDirectory(Application.StartupPath);
                XmlDocument _xmldoc = new XmlDocument();
                _xmldoc.CreateComment(data);
                XmlNodeReader xnr = new XmlNodeReader(_xmldoc);
                XmlReaderSettings settings = new XmlReaderSettings();

                // This validating pass only echoes nodes to the console; the attribute values it
                // reads are not kept.
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationEventHandler += new ValidationEventHandler(v_ValidationEventHandler);
                XmlReader _validator_reader = XmlReader.Create(xnr, settings);

                XmlNodeType nodetype;
                while (_validator_reader.Read())
                {
                    Console.WriteLine("node:{0}", _validator_reader);
                    nodetype = _validator_reader.NodeType;
                    if (nodetype == XmlNodeType.Element)
                    {
                        for (int i = 0; i < _validator_reader.AttributeCount; i++)
                        {
                            string str = _validator_reader.GetAttribute(i);
                            _validator_reader.MoveToAttribute(i);

                            string attributeName = _validator_reader.Name;
                        }
                    }
                }


                XmlValidatingReader vreader = new XmlValidatingReader(reader);
                vreader.ValidationEventHandler += new ValidationEventHandler(v_ValidationEventHandler);

                // Reports the isValid field, which reflects every validation event since the form
                // was created, not only this message.
                if (isValid)
                    Console.WriteLine("Document is valid");
                else
                    Console.WriteLine("Document is invalid");

                // Stores the last element processed.
                string lastElement = string.Empty;

                // Read and process each node.
                // Dictionary holds all xml tag and attributes available from original xml

                Dictionary<string, string> allKeys = new Dictionary<string, string>();

                // Flattens the document. Each attribute is stored as "element.attribute" and each
                // text node under the name of the last start element read. Example: <message
                // message_id="7" message_type="Result"> gives message.message_id = 7, and
                // <from_application_id>X</from_application_id> gives from_application_id = X. A
                // repeated key keeps the last value.
                while (reader.Read())
                {
                    nodetype = reader.NodeType;
                    switch (nodetype)
                    {
                        case XmlNodeType.Element:
                            // lastElement is the latest start tag seen, so text that follows a
                            // closing tag is filed under the previous child element's name.
                            lastElement = reader.Name;
                            for (var i = 0; i < reader.AttributeCount; i++)
                            {
                                string str = reader.GetAttribute(i);
                                reader.MoveToAttribute(i);

                                string attributeName = reader.Name;
                                allKeys[lastElement + "." + attributeName] = str.ToString();
                            }
                            break;
                        case XmlNodeType.Text:
                            allKeys[lastElement] = reader.Value.ToString();
                            break;
                    }
                }
                // An incoming message can replace IVLSID even when the connection poll found a
                // different ID.
                if (allKeys.ContainsKey("from_application_id"))
                {
                    IVLSID = allKeys["from_application_id"];
                    label4.Text = IVLSID;
                }

                // Clears the reject reason for messages that carry none, so an old reason does not
                // linger.
                if (allKeys.ContainsKey("reject_reason_message"))
                    label5.Text = allKeys["reject_reason_message"];
                else
                    label5.Text = "";

                if (allKeys.ContainsKey("result"))
                {
                    label6.Text = label6.Text + "," + allKeys["result"];
                }

                string message_id = string.Empty;
                string message_type = string.Empty;
                string message_subtype = string.Empty;

                if (allKeys.ContainsKey("message.message_id"))
                {
                    message_id = allKeys["message.message_id"];
                    Console.WriteLine("ID: {0}", message_id);
                }
                if (allKeys.ContainsKey("message.message_type"))
                {
                    message_type = allKeys["message.message_type"];
                    Console.WriteLine("ID: {0}", message_type);
                }
                if (allKeys.ContainsKey("message.message_sub_type"))
                {
                    message_subtype = allKeys["message.message_sub_type"];
                    Console.WriteLine("ID: {0}", message_subtype);
                }
                // Overwrites label6 with the header summary, so the result appended above is
                // replaced; the summary is also added to listBox1.
                label6.Text = $"{message_id}, {message_type}, {message_subtype}";

                listBox1.Items.Add(label6.Text);

                // An exact, case-sensitive match on "Acknowledgement" selects the ack path; every
                // other type, including an empty one, takes the else branch and gets acknowledged.
                if (message_type.Equals("Acknowledgement"))
                {
                    string folder = (path + @"Temp\");
                    int n;
                    try
                    {
                        if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
                        // The number is padded to four digits, so tempFileId 7 gives
                        // Temp\Ack_FromIVLS_0007.xml.
                        string sFile = "{0}Ack_FromIVLS_{1:0000}.xml";
                        using (StreamWriter writer = new StreamWriter(string.Format(sFile, folder, tempFileId++)))
                        {
                            writer.Write(data);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Error, Save Ack file: {folder}, {ex.ToString()}");
                    }
                    // After writing file 25 the counter is 26 and wraps to 0, so names cycle
                    // through 0000 to 0025.
                    if (tempFileId > 25) tempFileId = 0;

                    string acknowledgementId = string.Empty;
                    if (allKeys.ContainsKey("acknowledgement.message_id"))
                    {
                        acknowledgementId = allKeys["acknowledgement.message_id"];
                        Console.WriteLine("ID: {0}", message_subtype);
                    }


                    // Matches queued requests by the acknowledged message ID. If
                    // acknowledgement.message_id is missing or not numeric, int.Parse throws and
                    // the outer catch shows the error box.
                    NSIdexxExchange.IdexxV2[] rows = _sendList.FindAll(
                           v2 => v2.MessageId == int.Parse(acknowledgementId)).ToArray();

                    for (n = 0; n < rows.Length; n++)
                    {
                        rows[n].Success = true;
                    }
                }
                else
                {
                    // One Guid is shared by the saved result file and its ack file so the pair can
                    // be matched on disk.
                    Guid anyFile = Guid.NewGuid();
                    // The sender's message ID becomes part of file names, so invalid file-name
                    // characters are replaced first.
                    string fileMessageId = FileNamePart(message_id);
                    try
                    {
                        string dataFolder = (path + @"Data\");
                        if (!System.IO.Directory.Exists(dataFolder)) System.IO.Directory.CreateDirectory(dataFolder);
                        using (StreamWriter writer = new StreamWriter(dataFolder + "res_" + fileMessageId + "_" + anyFile.ToString() + ".xml"))
                        {
                            writer.Write(data);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Error, Save result file: {ex.ToString()}");
                    }

                    IdexxXML idexxXml = new IdexxXML();
                    // Builds the reply from a header plus an ack addressed from ThisID to IVLSID,
                    // echoing the received message_id.
                    string sendAck = idexxXml.Headerv2() + idexxXml.Ack(ThisID, IVLSID, message_id);

                    string folder = (path + @"Temp\");
                    if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
                    using (StreamWriter writer = new StreamWriter(folder + "ack_" + fileMessageId + "_" + anyFile.ToString() + ".xml"))
                    {
                        writer.Write(sendAck);
                    }

                    // The ack is saved under Temp before sending, so a copy exists even if
                    // SendData throws.
                    axIDEXXClient1.SendData(sendAck);

                    // Only messages typed "Result" reach OnData; other non-ack types are
                    // acknowledged but not passed on.
                    if (OnData != null && message_type == "Result")
                    {
                        OnData(data, null);
                    }
                }
                toggle();
            } 
            catch (Exception ex)
            {
                // Any failure in parsing, saving or sending ends up here as a message box; the
                // directory restore below still runs.
                MessageBox.Show(ex.ToString(),"erorr rec");
            }
            Directory.SetCurrentDirectory(curDir);
        }

        /// <summary>
        /// Handles an incoming message with a different method. It saves the raw text, prints a
        /// node dump, flattens keys and marks the matching queued requests Success. It then sends
        /// an ack and writes a filled copy of a local ack sample file.
        /// </summary>
        private void axIDEXXClient1_MessageReceivedOLD(object sender, _DIDEXXClientEvents_MessageReceivedEvent e)
        {
            string message_id = string.Empty;
            string message_type = string.Empty;
            string message_subtype = string.Empty;

            Console.WriteLine("Modtaget:{0}", sender);
            string data = e.message;
            string curDir = Directory.GetCurrentDirectory();

            // Create an XML reader for this file.

            XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(data));
            Directory.SetCurrentDirectory(Application.StartupPath);
            // Saves each received message as rec_<guid>.xml directly in the startup folder.
            using (StreamWriter writer = new StreamWriter(path + "rec_" + Guid.NewGuid().ToString() + ".xml"))
            {
                writer.Write(data);
            }
            
            Console.WriteLine("tag.found:{0}", reader.Value);
            XmlReaderSettings settings = new XmlReaderSettings();
            // Use XmlReader to check for validity
            settings.IgnoreWhitespace = true;
            // With DTD processing prohibited, a message containing a DOCTYPE makes newreader.Read
            // throw an XmlException.
            settings.ProhibitDtd = true;

            // Prints one line per node, indented three spaces per depth level, with the name or
            // value chosen by node type.
            using (XmlReader newreader = XmlReader.Create(new System.IO.StringReader(data), settings))
            {
                while (newreader.Read())
                {
                    XmlNodeType nType = newreader.NodeType;

                    // Print the node type.

                    Console.Write(nType.ToString().PadRight(17, '-'));
                    Console.Write("> ".PadRight(newreader.Depth * 3));

                    // Print the node based on its type.

                    switch (nType)
                    {
                        case XmlNodeType.Element:
                        case XmlNodeType.EndElement:
                            Console.WriteLine(newreader.Name);
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                        case XmlNodeType.Comment:
                        case XmlNodeType.XmlDeclaration:
                            Console.WriteLine(newreader.Value);
                            break;
                        case XmlNodeType.DocumentType:
                            Console.WriteLine(newreader.Name + " - " + newreader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }

            XmlDocument _xmldoc = new XmlDocument();
            _xmldoc.CreateComment(data);
            XmlNodeReader xnr = new XmlNodeReader(_xmldoc);
            XmlReaderSettings settings2 = new XmlReaderSettings();

            settings2.ValidationType = ValidationType.Schema;
            settings2.ValidationEventHandler += new ValidationEventHandler(v_ValidationEventHandler);
            XmlReader _validator_reader = XmlReader.Create(xnr,settings2);

            while (_validator_reader.Read())
            {
                Console.WriteLine("node:{0}", _validator_reader);
                XmlNodeType nodetype = _validator_reader.NodeType;
                if (nodetype == XmlNodeType.Element)
                { 
                    for (int i = 0; i < _validator_reader.AttributeCount; i++)
                    {
                        string str = _validator_reader.GetAttribute(i);
                        _validator_reader.MoveToAttribute(i);

                        string attributeName = _validator_reader.Name;
                    }
                }
            }


            XmlValidatingReader vreader = new XmlValidatingReader(reader);
            vreader.ValidationEventHandler += new ValidationEventHandler(v_ValidationEventHandler);

            if (isValid)
                Console.WriteLine("Document is valid");
            else
                Console.WriteLine("Document is invalid");

            // Stores the last element processed.
            string lastElement = string.Empty;

            // Read and process each node.
            // Dictionary holds all xml tag and attributes available from original xml

            Dictionary<string, string> allKeys = new Dictionary<string, string>();

            // Same flattening rules as in axIDEXXClient1_MessageReceived: element.attribute keys
            // for attributes and the last element name for text.
            while (reader.Read())
            {
                XmlNodeType nodetype = reader.NodeType;
                switch (nodetype)
                {
                    case XmlNodeType.Element:
                        lastElement = reader.Name;
                        for (var i = 0; i < reader.AttributeCount; i++)
                        {
                            string str = reader.GetAttribute(i);
                            reader.MoveToAttribute(i);

                            string attributeName = reader.Name;
                            allKeys[lastElement + "." + attributeName] = str.ToString();
                        }
                        break;
                    case XmlNodeType.Text:
                        allKeys[lastElement] = reader.Value.ToString();
                        break;
                }
            }
            if (allKeys.ContainsKey("from_application_id"))
            {
                IVLSID = allKeys["from_application_id"];
                label4.Text = IVLSID;
            }
            if (allKeys.ContainsKey("reject_reason_message"))
                label5.Text = allKeys["reject_reason_message"];
            else
                label5.Text = "";

            if (allKeys.ContainsKey("result"))
            {
                label6.Text = label6.Text + "," + allKeys["result"];
            }

            // Drops anything before the first "<message" tag, such as the declaration and DOCTYPE;
            // a match at index 0 or no match leaves data unchanged.
            int _ix = data.IndexOf("<message");
            if (_ix > 0)
            {
                data = data.Substring(_ix);
            }

            // Falls back to the local counter when the message has no message.message_id.
            string id = IdexxXML.getMessageId().ToString();
            // message_id
            if (allKeys.ContainsKey("message.message_id"))
            {
                id = allKeys["message.message_id"];
                Console.WriteLine("ID: {0}", id);
            }

            // XML rows
            // result
            using (XmlReader rowXmlReader = XmlReader.Create(new System.IO.StringReader(data)))
            {
                // Reads the first attribute of the first result element. With no result element,
                // Value is empty and only a comma is appended to label6.
                rowXmlReader.ReadToFollowing("result");
                rowXmlReader.MoveToFirstAttribute();
                string result = rowXmlReader.Value;
                Console.WriteLine("res:{0}", result);
                label6.Text = label6.Text + "," + result;
            }

            listBox1.Items.Add(id + ":" + label6.Text);
            label6.Text = "";

            StringBuilder sb = new StringBuilder();

            Console.WriteLine($"{sb.ToString()}");

            // FindAll returns an empty list rather than null when nothing matches; int.Parse
            // throws for a non-numeric id.
            List<NSIdexxExchange.IdexxV2> rows2 = _sendList.FindAll(
                   v2 => v2.MessageId == int.Parse(id));
            if (rows2!=null)
            {
                foreach (NSIdexxExchange.IdexxV2 request in rows2.ToArray())
                {
                    request.Success = true;
                }
            }

            IdexxXML idexxXML = new IdexxXML();
            // The ack echoes id and is saved as ack_<guid>.xml in the startup folder before being
            // sent.
            string s = idexxXML.Headerv2() + idexxXML.Ack(ThisID, IVLSID, id);
            using (StreamWriter writer = new StreamWriter(this.path + $"ack_{Guid.NewGuid().ToString()}.xml"))
            {
                writer.Write(s);
            }
            axIDEXXClient1.SendData(s);

            string content = @"772dcb70-2adc-4947-9fe5-c5441dbab8df";
                string content2 = @"adcac77f-c7e1-438c-9de0-bc89b33583a5";

                string content3 = @"\\172.17.2.21\public\Exchange\Idexxv2\V02\Samples\305_IVLS_Sends_Results\acknowledgement.xml";
                // The sample path is rebuilt two folders above path. The two ID literals are
                // swapped for ThisID and IVLSID, and the quoted "1" and "1005" for id and the next
                // ack message ID, and the result is written next to it with a .txt suffix.
                content3 = path + @"..\..\2ack.xml";
                using (StreamReader res = new StreamReader(content3))
                {
                    data = res.ReadToEnd();
                    data = data.Replace(content, this.ThisID);
                    data = data.Replace(content2, this.IVLSID);
                    data = data.Replace(@"""1""", @"""" + id + @"""");
                    data = data.Replace(@"""1005""", @"""" + IdexxXML.GetAckMessageId().ToString() + @"""");
                using (StreamWriter writer = new StreamWriter(content3 + ".txt"))
                {
                    writer.Write(data);
                }
                }
            Directory.SetCurrentDirectory(curDir);
 
        }

        /// <summary>
        /// Makes a string usable in a file name by replacing every character from
        /// Path.GetInvalidFileNameChars with '_'; for example "12/3" becomes "12_3".
        /// </summary>
        private static string FileNamePart(string value)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                value = value.Replace(c, '_');
            }
            return value;
        }

        /// <summary>
        /// Any schema warning or error marks the message invalid and prints the validator text.
        /// </summary>
        private void v_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            isValid = false;

            Console.WriteLine("Validation event\n" + e.Message);
        }

        /// <summary>
        /// Handles a file delivered by the client. The file is copied into the PDF folder,
        /// overwriting any file with the same name, and the copy is read and serialized into an
        /// XMLExchange. OnDataFile is raised with the file path, and the path is always logged.
        /// </summary>
        private void axIDEXXClient1_FileReceived(object sender, _DIDEXXClientEvents_FileReceivedEvent e)
        {
            Console.WriteLine("File:{0}", e.filePath);
            if (File.Exists(e.filePath))
            {
                string folder = (path + @"PDF\");
                // Starts as the PDF folder itself; it is replaced by the received file's info once
                // the copy step is reached.
                FileInfo fi2 = new FileInfo(folder);

                try
                {
                    // Backup files in the PDF folder
                    if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
                    fi2 = new FileInfo(e.filePath);
                    // The copy keeps the original file name, so a later file with the same name
                    // replaces it.
                    File.Copy(e.filePath, folder + fi2.Name, true);
                }
                catch (Exception ej)
                {
                    Log ( ej.Message );
                }
                using (System.IO.MemoryStream objMemory = new System.IO.MemoryStream())
                {
                    try
                    {
                        XMLExchange objPDF = new XMLExchange();

                        objPDF.FileId = fi2.Name;
                        // Reads the copy in the PDF folder, not the original path.
                        objPDF.buffer = ReadFile(folder +fi2.Name);

                        System.Xml.Serialization.XmlSerializer objSerial = new System.Xml.Serialization.XmlSerializer(objPDF.GetType());
                        objSerial.Serialize(objMemory, objPDF);
                        objMemory.Position = 0;
                        Byte[] objByte = new Byte[objMemory.Length];
                        objMemory.Read(objByte, 0, (int)objMemory.Length);

                        // OnDataFile receives fi2.FullName, which is the original received path,
                        // not the PDF copy.
                        if (OnDataFile != null)
                        {
                            Console.WriteLine("File sendt to provider: {0}", e.filePath);
                            OnDataFile(fi2.FullName, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(ex.Message);
                    }
                }
            }

            // Logged even when the file did not exist and nothing was copied.
            Log(e.filePath);
        }

        /// <summary>
        /// Returns the whole file as a byte array. It reads in a loop because FileStream.Read may
        /// return fewer bytes than asked; the loop ends when Read returns 0. The int cast limits
        /// files to under 2 GB.
        /// </summary>
        public static byte[] ReadFile(string filePath)
        {
            byte[] buffer;
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            try
            {
                int length = (int)fileStream.Length;  // get file length
                buffer = new byte[length];            // create buffer
                int count;                            // actual number of bytes read
                int sum = 0;                          // total number of bytes read

                // read until Read method returns 0 (end of the stream has been reached)
                while ((count = fileStream.Read(buffer, sum, length - sum)) > 0)
                    sum += count;  // sum is a buffer offset for next reading
            }
            finally
            {
                fileStream.Close();
            }
            return buffer;
        }

        #region Sample-browser
        /// <summary>
        /// Runs a DataSet experiment on a fixed sample path and writes its output beside that
        /// sample. It then sends the chosen file's text unchanged and queues it in _sendList for
        /// resending.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog objFileDialog = new OpenFileDialog();
            objFileDialog.Multiselect = false;
            objFileDialog.DefaultExt = ".xml";
            objFileDialog.ShowDialog();

            // An empty FileName means the dialog was cancelled; that case shows "No file to send"
            // instead.
            if (objFileDialog.FileName != System.String.Empty)
            {
//Browse samples
#region Test 
                string path2 = @"E:\temp\TestHarness\Documentation\Samples\301_PIMS_Sends_Census_Notice\census_notice.xml";
                path2 = @"\\172.17.2.21\public\Exchange\Idexxv2\V02\Samples\302_PIMS_Creates_New_Request\work_request.xml";

                // Loads the census template and edits table values in a separate DataSet read from
                // the sample file; the two documents are not combined before writing.
                XmlDocument doc = new XmlDocument();
                NSIdexxExchange.IdexxV2Template templates = new NSIdexxExchange.IdexxV2Template();
                doc.LoadXml(templates.TCensusNotice());

                DataSet ds = new DataSet("Idexxv2");
                ds.ReadXml(path2);

                foreach (DataTable t in ds.Tables)
                {
                    Console.WriteLine("Tabel: {0}", t.TableName);
                }

                foreach (DataRow r in ds.Tables["message"].Rows)
                {
                    Console.WriteLine("fi: {0}", r[0]);
                    r["message_type"] = "DEN NY";
                }
                Console.WriteLine("");
                foreach (DataColumn r in ds.Tables["service_cd"].Columns)
                {
                    Console.Write("{0}\t,", r.ColumnName);
                }
                // The object array must match the service_cd table's column order: code first,
                // then the numeric value.
                ds.Tables["service_cd"].Rows.Add(new object[] { "APT", 0 });
                foreach (DataRow r in ds.Tables["service_cd"].Rows)
                {
                    foreach (DataColumn c in ds.Tables["service_cd"].Columns)
                    {
                        Console.Write("{0}\t,", r[c.ColumnName]);
                    }
                    Console.WriteLine("");
                }
                foreach (DataRow r in ds.Tables["client"].Rows)
                {
                    Console.WriteLine("fi: {0}", r[0]);
                    r["client_id"] = "DEN NY";
                }
                //Create document header (sequence)
                string selector = @"message/header/from_application_id";
                selector = @"message";
                XmlNode node = doc.SelectSingleNode(selector);
                if (node != null)
                {
                    node.Attributes["message_id"].Value = "1234";
                }
                
                XmlTextReader rowXmlReader = new System.Xml.XmlTextReader(new System.IO.StringReader(doc.OuterXml));
                DataSet ret = new DataSet("idexx");
                ret.ReadXml(rowXmlReader);

                

                // Writes the declaration, the template's DOCTYPE and the edited sample DataSet to
                // <sample path>.txt; the same DataSet.GetXml step produces outgoing messages in
                // sendData.
                using (StreamWriter writer = new StreamWriter(path2 + ".txt"))
                {
                    writer.WriteLine(@"<?xml version='1.0' encoding='UTF-8'?>".Replace("'", "\""));
                    writer.WriteLine(doc.DocumentType.OuterXml);
                    writer.WriteLine("DS");
                    writer.Write(ds.GetXml());
                }
#endregion 

                string path = objFileDialog.FileName;
                System.IO.FileInfo fi = new System.IO.FileInfo(path);
                listBox1.Items.Add("File:" + fi.Name);
                using (StreamReader reader = new StreamReader(path))
                {
                    string sendIdexxV2 = reader.ReadToEnd();

                    NSIdexxExchange.IdexxV2 idexxV2 = new NSIdexxExchange.IdexxV2();
                    // Starting at 1 means the first resend is counted as try 2.
                    idexxV2.CurrentResend = 1;
                    idexxV2.XML = sendIdexxV2;
                    idexxV2.FromId = ThisID;
                    idexxV2.ToId = IVLSID;
                    // This message ID comes from the counter and is not written into the file's
                    // XML, so an ack matches only if the file happens to carry the same ID.
                    idexxV2.MessageId= IdexxXML.getMessageId();
     
                    axIDEXXClient1.SendData(sendIdexxV2);

                    idexxV2.SentTime = DateTime.Now;

                    _sendList.Add(idexxV2);
                }
            }
            else
            {
                MessageBox.Show("No file to send", "Info");
            }
        }

        /// <summary>
        /// Exposes the current peer ID to other classes.
        /// </summary>
        public string GetIVLSID()
        {
            return IVLSID;
        }
        /// <summary>
        /// Sends a header plus an ack for fixed message ID "99", then positions a reader on the
        /// header's first attribute without using the value.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            IdexxXML _idexx = new IdexxXML();
            string head = _idexx.Header();
            string ack = _idexx.Ack(ThisID, IVLSID,"99");
            axIDEXXClient1.SendData(head + ack);

            XmlTextReader newreader = new XmlTextReader(new System.IO.StringReader(head + ack));
            newreader.ReadToFollowing("header");
            newreader.MoveToFirstAttribute();
        }
        #endregion

        /// <summary>
        /// Clears the summary label and the on-screen message list; _sendList is not affected.
        /// </summary>
        private void clearListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            label6.Text = "";
            listBox1.Items.Clear();
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Parses xml into xmldoc, which the caller keeps for its DOCTYPE, and into a DataSet named
        /// idexx. Every table is registered in check by name so mapData can test for tables before
        /// touching them.
        /// </summary>
        private DataSet getData(string xml, ref Dictionary<string, DataTable> check, ref XmlDocument xmldoc)
        {
            xmldoc = new XmlDocument();
            xmldoc.LoadXml(xml);
            XmlTextReader rowXmlReader = new System.Xml.XmlTextReader(new System.IO.StringReader(xmldoc.OuterXml));
            DataSet ret = new DataSet("idexx");
            ret.ReadXml(rowXmlReader);
            foreach (DataTable t in ret.Tables)
            {
                // Dictionary.Add throws on a repeated table name, so check must be a new or empty
                // dictionary for each call.
                check.Add(t.TableName, t);
                Console.WriteLine("XML table: {0}", t.TableName);
            }
            return ret;
        }
        /// <summary>
        /// Writes IDs, doctor, client, patient and weight values from ThisID, IVLSID and blMapping
        /// into whichever tables the template contains. It returns the template's message_type for
        /// logging.
        /// </summary>
        private string mapData(DataSet dsIdexx, Dictionary<string, DataTable> check,string messageId)
        {
            string message_type=string.Empty;
            if (check.ContainsKey("header"))
            {
                foreach (DataRow r in dsIdexx.Tables["header"].Rows)
                {
                    r["from_application_id"] = ThisID;
                    // With no peer known yet, the to-address falls back to the empty-Guid string.
                    r["to_application_id"] = IVLSID.Length > 0 ? IVLSID : Guid.Empty.ToString();
                }
            }

            if (check.ContainsKey("doctor"))
            {
                foreach (DataRow r in dsIdexx.Tables["doctor"].Rows)
                {
                    r["first_name"] = blMapping.doctorFirstName;
                    r["last_name"] = blMapping.doctorLastName;
                }
            }

            // message_id , message dt
            if (check.ContainsKey("message"))
            {
                // Every message row gets the caller's ID and the current timestamp; when there are
                // several rows, the last row's type is returned.
                foreach (DataRow r in dsIdexx.Tables["message"].Rows)
                {
                    r["message_id"] = messageId;
                    message_type = r["message_type"].ToString();
                    r["message_dt"] = IdexxXML.getNow();
                }
            }
            // Patient ID, Namsome value
            if (check.ContainsKey("client"))
            {
                foreach (DataRow r in dsIdexx.Tables["client"].Rows)
                {
                    Console.WriteLine("set clientId");
                    r["client_id"] = blMapping.cbClientId_Text;
                    // The first word becomes first_name and the trimmed rest becomes last_name.
                    // "First Middle Last" gives "First" and "Middle Last"; a single word gives an
                    // empty last_name; a blank name leaves both columns untouched.
                    string[] nameParts = blMapping.tbClientName_Text.Trim().Split(' ');
                    if (blMapping.tbClientName_Text.Trim().Length > 0)
                    {
                        Console.WriteLine("DEBUG=[{0}], [{1}]",blMapping.tbClientName_Text, nameParts[0]);
                        r["first_name"] = nameParts[0];
                        r["last_name"] = blMapping.tbClientName_Text.Trim().Substring(nameParts[0].Length).Trim();
                    }
                }
            }
            // Patient ID, Namsome value
            if (check.ContainsKey("patient"))
            {
                foreach (DataRow r in dsIdexx.Tables["patient"].Rows)
                {
                    try {
                        Console.WriteLine("set patientId");
                        r["patient_id"] = blMapping.cbPatientId_Text.Trim();
                        r["patient_name"] = blMapping.tbPatientName_Text.Trim();
                        r["patient_breed"] = blMapping.cbPatientBreed_Text;
                        r["patient_birth_dt"] = blMapping.DOB;

                        List<string> lst = new List<string>();
                        // Allowed values for the species and gender columns; anything outside
                        // these lists is replaced by the last entry of its list.
                        string[] speTypes = new string[] { "CANINE", "FELINE", "EQUINE", "AVIAN", "BOVINE", "RABBIT", "MOUSE", "RAT", "MONKEY", "LLAMA", "SHEEP", "GOAT", "FERRET", "LIZARD", "SNAKE", "TORTOISE", "PIG", "SEA_TURTLE", "OTHER" };
                        string[] genTypes = new string[] { "MALE_INTACT", "MALE_NEUTERED", "FEMALE_INTACT", "FEMALE_SPAYED" };
                        lst.AddRange(speTypes);
                        // Matching ignores case but stores the caller's spelling, so "canine" is
                        // kept as "canine"; an unknown species becomes "OTHER".
                        r["patient_species"] =  (lst.Contains(blMapping.patient_species.ToUpper())? blMapping.patient_species : speTypes[speTypes.Length-1]);
                        lst.Clear();
                        lst.AddRange(genTypes);
                        // An unknown gender falls back to FEMALE_SPAYED, the last entry of
                        // genTypes.
                        r["patient_gender"] = (lst.Contains(blMapping.patient_gender.ToUpper())

                            ? blMapping.patient_gender : genTypes[genTypes.Length - 1]);
                    }
                    catch (Exception fr) {
                        Console.WriteLine("error: {0}", fr.Message);
                    }
                }
            }

            // The weight text goes into the column as typed, so a value such as "2,55" is not
            // converted to a number here.
            if (check.ContainsKey("patient_weight"))
            {
                foreach (DataRow r in dsIdexx.Tables["patient_weight"].Rows)
                {
                    try
                    {
                        r["weight"] = blMapping.weight;
                    }
                    catch (Exception fr)
                    {
                        Console.WriteLine("error: {0}", fr.Message);
                    }
                }
            }
            // Empty when the template has no message table.
            return message_type;
        }
        /// <summary>
        /// Sends without a requisition number; the overload below then assigns a new Guid string as
        /// the requisition number.
        /// </summary>
        private void sendData(XmlDocument xmldoc, DataSet dsIdexx, string messageId, string messageType)
        {
            sendData(xmldoc, dsIdexx, messageId, messageType, "");
        }
        /// <summary>
        /// Serializes the filled DataSet with the template's DOCTYPE and sends it. The request is
        /// recorded in _sendList for resending and shown in listBox1, and the XML text is returned.
        /// </summary>
        private string sendData(XmlDocument xmldoc, DataSet dsIdexx, string messageId, string messageType, string requisitionNo)
        {
            StringBuilder sb = new StringBuilder();
            Console.WriteLine("SENDData Idexx:");

            // Single quotes are swapped for double quotes to produce the standard XML declaration.
            sb.AppendLine("<?xml version='1.0' encoding='UTF-8'?>".Replace("'", "\""));

            // This holds the theType information
            sb.AppendLine(xmldoc.DocumentType.OuterXml);

            // DataSet.GetXml writes the tables without a declaration, which is why the two lines
            // above are added by hand.
            sb.Append(dsIdexx.GetXml());

            NSIdexxExchange.IdexxV2 idexxV2 = new NSIdexxExchange.IdexxV2();
            idexxV2.CurrentResend = 1;
            idexxV2.XML = sb.ToString();
            idexxV2.FromId = ThisID;
            idexxV2.ToId = IVLSID;
            // messageId must be numeric; long.Parse throws before anything is sent or queued.
            idexxV2.MessageId = long.Parse(messageId);
            // A blank requisition number is replaced by a new Guid string, so entries from sends
            // without one never match a user-typed number in button6_Click.
            idexxV2.RequisitionNumber = requisitionNo.Length > 0 ? requisitionNo: Guid.NewGuid().ToString();

            try { 
                // If SendData throws, the error is only printed and the request is still queued,
                // so resendTimer_Elapsed will try again.
                axIDEXXClient1.SendData(sb.ToString());
                Console.Write(sb.ToString());
                // Falls back to c:\ when path was never set, so the Temp folder can still be
                // created.
                if (this.path.Length == 0) this.path = @"c:\";
                string folder = (path + @"Temp\");
                Console.WriteLine("");
                Console.WriteLine($"Idexx TEMP path: {folder}");
                if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
            } catch (Exception ex)
            {
                Console.WriteLine($"Send error: {ex.Message}");
            }

            idexxV2.SentTime = DateTime.Now;

            _sendList.Add(idexxV2);
            if (listBox1.InvokeRequired)
            {
                listBox1.Invoke(new MethodInvoker(
                delegate ()
                {
                    listBox1.Items.Add($"{messageType}, {messageId}, [{requisitionNo}]");
                }));

            }
            else
            {
                listBox1.Items.Add($"{messageType}, {messageId}, [{requisitionNo}]");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Sends a census notice from the form fields using the template's own message_sub_type.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            Dictionary<string, DataTable> check = new Dictionary<string, DataTable>();

            XmlDocument xmldoc = null;

            NSIdexxExchange.IdexxV2Template templates = new NSIdexxExchange.IdexxV2Template();

            // Every send starts from a fresh template, DataSet and check dictionary, so values
            // from one message never leak into the next.
            DataSet dsIdexx = getData(templates.TCensusNotice(), ref check, ref xmldoc);
            Int64 messageId = IdexxXML.getMessageId();
            string str_messageId = messageId.ToString();
            // Copies the UI fields into blMapping before mapData reads them.
            mapUIToClass(blMapping);
            string message_type = mapData(dsIdexx, check, str_messageId);

            sendData(xmldoc, dsIdexx, str_messageId, message_type);
        }
        /// <summary>
        /// Copies the text of the form's patient, client, requisition, species and weight fields
        /// into target; doctor, gender and DOB fields are not set here.
        /// </summary>
        private void mapUIToClass(BLMapping blMapping)
        {
            blMapping.patient_species = tbSpecies.Text;
            blMapping.cbClientId_Text = cbClientId.Text;
            blMapping.tbClientName_Text = tbClientName.Text;
            blMapping.cbPatientId_Text = cbPatientId.Text;
            blMapping.tbPatientName_Text = tbPatientName.Text;
            blMapping.cbPatientBreed_Text = cbPatientBreed.Text;
            blMapping.tbrequisitionNo_Text=tbrequisitionNo.Text;
            blMapping.weight = tbWeight.Text;
        }
        /// <summary>
        /// Same as button3_Click, but sets message_sub_type to "out" after mapping.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            Dictionary<string, DataTable> check = new Dictionary<string, DataTable>();

            XmlDocument xmldoc = null;
            NSIdexxExchange.IdexxV2Template templates = new NSIdexxExchange.IdexxV2Template();

            DataSet dsIdexx = getData(templates.TCensusNotice(), ref check, ref xmldoc);
            Int64 messageId = IdexxXML.getMessageId();
            string str_messageId = messageId.ToString();
            mapUIToClass(blMapping);
            string message_type = mapData(dsIdexx, check, str_messageId);

            // The subtype is set after mapData, so mapData's message-row changes are kept and only
            // this column changes.
            if (check.ContainsKey("message"))
            {
                foreach (DataRow r in dsIdexx.Tables["message"].Rows)
                {
                    r["message_sub_type"] = "out";
                }
            }
            sendData(xmldoc, dsIdexx, str_messageId, message_type);
        }

        /// <summary>
        /// Accepts an XML byte array from another component and reads it into a DataSet, filling
        /// blMapping from known tables and collecting service codes. It then sends a work request
        /// through PrepDataAndSend and returns an ASCII status document.
        /// </summary>
        public byte[] SendMessageToEQ(string datatype, byte[] xml)
        {
            Console.WriteLine("message.FROM: {0}, path={1}", this.GetType(), path);
            DataSet data = new DataSet();
            // The bytes are copied into a stream and rewound so the reader starts at the first
            // byte.
            MemoryStream stream = new MemoryStream();
            stream.Write(xml, 0, (int)xml.Length);
            stream.Position = 0;
            using (var xmldoc = new StreamReader(stream, Encoding.UTF8))
            {
                data.ReadXml(xmldoc);
            }
            // Each call overwrites SendMessageToEQ.xml with the parsed input.
            data.WriteXml(path + @"\SendMessageToEQ.xml");

            try
            {
                List<string> services = new List<string>();

                // Clears blMapping so fields absent from the input do not keep values from an
                // earlier request; "IdexxXYZ" remains the requisition number when no messages
                // table is given.
                blMapping.Default(); // alle felter er tomme
                blMapping.tbrequisitionNo_Text = "IdexxXYZ";
                string folder = (path + @"Temp\");
                if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);

                using (StreamWriter writer = new StreamWriter($"{folder}SendMessageToEQ{Guid.NewGuid()}.log"))
                {
                    foreach (DataTable dt in data.Tables)
                    {
                        writer.WriteLine("tbl={0}", dt.TableName);
                        foreach (DataRow rd in dt.Rows)
                        {
                            foreach (DataColumn col in dt.Columns)
                            {
                                writer.Write("{0}={1};", col.ColumnName, rd[col.ColumnName]);
                            }
                            writer.WriteLine("");
                        }
                        // Table names are compared in lower case. When a table has several rows,
                        // the last row's values win because each row overwrites the same fields.
                        switch (dt.TableName.ToLower())
                        {
                            // Missing columns make the indexer throw, which ends in the Error
                            // status below.
                            case "messages":
                                foreach (DataRow rd in dt.Rows)
                                {
                                    blMapping.tbrequisitionNo_Text = rd["requisition_id"].ToString(); 
                                }
                                break;
                            case "client":
                                foreach (DataRow rd in dt.Rows)
                                {
                                    blMapping.cbClientId_Text = rd["client_id"].ToString();
                                    // The first and last names are joined with a space, and
                                    // mapData splits them again at the first space.
                                    blMapping.tbClientName_Text = rd["first_name"].ToString()+" "+ rd["last_name"].ToString();
                                }
                                break;
                            case "doctor":
                                foreach (DataRow rd in dt.Rows)
                                {
                                    blMapping.doctorFirstName = rd["first_name"].ToString();
                                    blMapping.doctorLastName = rd["last_name"].ToString(); 
                                }
                                break;
                            case "patientinfo":
                                foreach (DataRow rd in dt.Rows)
                                {
                                    blMapping.cbPatientId_Text = rd["patientid"].ToString();
                                    blMapping.tbPatientName_Text = rd["patientname"].ToString();
                                    blMapping.weight = rd["weight"].ToString();
                                    blMapping.DOB = rd["datetime"].ToString();
                                }
                                break;
                            case "equipment":
                                foreach (DataRow rd in dt.Rows)
                                {
                                    blMapping.patient_gender = rd["gender"].ToString();
                                    blMapping.patient_species = rd["species"].ToString();
                                    blMapping.cbPatientBreed_Text = rd["breed"].ToString();
                                }
                                break;
                            case "service":
                                foreach (DataRow rd in dt.Rows)
                                {
                                    services.Add(rd["service_cd"].ToString());
                                }
                                break;
                        }
                    }
                }
                // services may be empty, in which case the work request is sent with no service_cd
                // rows.
                PrepDataAndSend(services);
            }
            catch (Exception ex)
            {
                Console.WriteLine("err.SENDData Idexx: {0}", ex.ToString());
                // Any failure, including errors inside PrepDataAndSend, returns the same Error
                // document; details go only to the console.
                return Encoding.ASCII.GetBytes($"<Return><Status>Error</Status></Return>");
            }
            return Encoding.ASCII.GetBytes($"<Return><Status>OK</Status></Return>");
        }
        /// <summary>
        /// Collects the checked service codes and sends a work request for them; nothing is sent
        /// when none are checked.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            List<string> services = new List<string>();
            // Items are read in list order, so the service rows are sent in the order the codes
            // appear.
            for(int a =0;a<clbServices.Items.Count;a++)
            {
                if (clbServices.GetItemCheckState(a) == CheckState.Checked)
                {
                    services.Add(clbServices.Items[a].ToString());
                }
                else
                {
                    clbServices.GetItemCheckState(a);
                }
            }
            if (services.Count == 0)
            {
                MessageBox.Show($"No service selected", "Warning");
                return;
            }
            mapUIToClass(blMapping); // Saves from UI to class objekt
            PrepDataAndSend(services);
        }
        /// <summary>
        /// Builds a work request from the create template. It sets the requisition number, replaces
        /// the service rows with one row (code, 0) per entry in Services, sends it, and saves a
        /// copy as Temp\req_&lt;id&gt;_&lt;guid&gt;.xml. Callers must fill blMapping first, because
        /// this method does not read the UI.
        /// </summary>
        private void PrepDataAndSend(List<string> Services)
        {
            Dictionary<string, DataTable> check = new Dictionary<string, DataTable>();

            XmlDocument xmldoc = null;
            NSIdexxExchange.IdexxV2Template templates = new NSIdexxExchange.IdexxV2Template();

            // A new message ID is taken from the shared counter for every request.
            DataSet dsIdexx = getData(templates.TCreateWorkRequest(), ref check, ref xmldoc);
            Int64 messageId = IdexxXML.getMessageId();
            string str_messageId = messageId.ToString();
            string message_type = mapData(dsIdexx, check, str_messageId);

            if (check.ContainsKey("work_request"))
            {
                foreach (DataRow r in dsIdexx.Tables["work_request"].Rows)
                {
                    r["requisition_number"] = blMapping.tbrequisitionNo_Text;
                }
            }
            if (check.ContainsKey("service_cd"))
            {
                // Rows are removed from the end so indexes of rows not yet removed stay valid.
                // Example: Services {"ALB","BUN"} leaves exactly rows (ALB, 0) and (BUN, 0).
                for (int n = dsIdexx.Tables["service_cd"].Rows.Count - 1; n >= 0; n--)
                {
                    dsIdexx.Tables["service_cd"].Rows.RemoveAt(n);
                }
                foreach (var s in Services)
                {
                    dsIdexx.Tables["service_cd"].Rows.Add(
                        new object[] { s, 0 }
                        );
                }
            }

            // The returned XML is the exact text sent, so the saved copy matches what went out.
            string result = sendData(xmldoc, dsIdexx, str_messageId, message_type, blMapping.tbrequisitionNo_Text);
            try
            {
                string folder = (path + @"Temp\");
                if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
                // A failed write of the copy is only printed; the request is already sent and
                // queued.
                using (StreamWriter writer = new StreamWriter($"{folder}req_{str_messageId}_{Guid.NewGuid().ToString()}.xml"))
                {
                    writer.Write(result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"error.write: {ex.Message}");
            }
        }

        /// <summary>
        /// Sends a delete for the requisition number in the form. It proceeds only when exactly one
        /// queued request has that number, that request is acknowledged and it is still Active;
        /// otherwise a warning explains the state.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            Dictionary<string, DataTable> check = new Dictionary<string, DataTable>();

            XmlDocument xmldoc = null;

            NSIdexxExchange.IdexxV2Template templates = new NSIdexxExchange.IdexxV2Template();

            DataSet dsIdexx = getData(templates.TDeleteWorkRequest(), ref check, ref xmldoc);
            Int64 messageId = IdexxXML.getMessageId();
            string str_messageId = messageId.ToString();

            mapUIToClass(blMapping);
            string message_type = mapData(dsIdexx, check, str_messageId);

            if (check.ContainsKey("work_request"))
            {
                foreach (DataRow r in dsIdexx.Tables["work_request"].Rows)
                {
                    // Uses the text box directly, not blMapping, so the number matched below and
                    // the number sent are the same.
                    r["requisition_number"] = tbrequisitionNo.Text;
                }
            }
            // Lookup is an exact string match against requisition numbers recorded by sendData.
            List<NSIdexxExchange.IdexxV2> answer = _sendList.FindAll(
                   r => r.RequisitionNumber == tbrequisitionNo.Text);
            if (answer.Count > 0)
            {
                if (answer.Count == 1)
                {
                    // The entry is marked SoftDelete before the delete is sent, so a second click
                    // finds it no longer Active.
                    if (answer[0].Success
                        && answer[0].Deleted == NSIdexxExchange.DeleteState.Active)
                    {
                        answer[0].Deleted = NSIdexxExchange.DeleteState.SoftDelete;
                        sendData(xmldoc, dsIdexx, str_messageId, message_type, tbrequisitionNo.Text);
                    }
                    else
                    {
                        // "time out" when CurrentResend has reached MaxResend, "resending" while
                        // tries remain.
                        MessageBox.Show($"RequisitionNumber {tbrequisitionNo.Text} is not accepted by IVLS, status:{(answer[0].MaxResend-answer[0].CurrentResend==0?"time out" : "resending")}", "Warning");
                    }
                } else
                {
                    // More than one entry with the same number gets this message and no delete is
                    // sent.
                    MessageBox.Show($"RequisitionNumber {tbrequisitionNo.Text} is deleted from this PIMS", "Warning");
                }
            }
            else
            {
                MessageBox.Show($"RequisitionNumber {tbrequisitionNo.Text} is never sendt from this PIMS", "Warning");

            }
        }

        private void tabPage1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Writes every queued request to Data\data.txt, overwriting any earlier file. Each entry
        /// is a validate line with message ID, requisition number and success flag, followed by the
        /// request XML re-emitted through a DataSet.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string folder = (path + @"Data\");
            if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
            // Format data using DataSet for readability. The format should match original, Xml.
            // So below code is a little enfficient (speed).
            using (StreamWriter writer = new StreamWriter(folder + "data.txt"))
            {
                foreach (NSIdexxExchange.IdexxV2 request in _sendList)
                {
                    writer.WriteLine("<validate messageId={0} reqNo={1} success={2} ></validate>"
                        , request.MessageId, request.RequisitionNumber, request.Success);

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(request.XML);
                    // Reading InnerXml through a DataSet drops the declaration and DOCTYPE and
                    // keeps only the table data.
                    XmlTextReader reader = new XmlTextReader(new StringReader(doc.InnerXml));
                    DataSet ds = new DataSet("idexx");
                    ds.ReadXml(reader);
                    writer.WriteLine(ds.GetXml());
                }
            }
        }

        /// <summary>
        /// Closing the form runs OnClosed, which unregisters and saves the message counter.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Restarts the client with the current ThisID without registering again.
        /// </summary>
        private void rToolStripMenuItem_Click(object sender, EventArgs e)
        {
            axIDEXXClient1.Start(ThisID, "VetVis");
        }

        /// <summary>
        /// Releases designer components and then the form; disposing the form also disposes its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-created controls. axIDEXXClient1 carries the client connection, pbStatus shows
        /// the AppImage tiles, listBox1 is the message log, and label4 and label6 show IVLSID and
        /// the last message summary.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearListToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ComboBox cbPatientId;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cbClientId;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox tbPatientName;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tbClientName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button7;
        private AxIDEXXClientLib.AxIDEXXClient axIDEXXClient1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox cbPatientBreed;
        private System.Windows.Forms.Button btnResult;
        /// <summary>
        /// Checked items become service_cd rows when button5_Click sends a work request.
        /// </summary>
        private System.Windows.Forms.CheckedListBox clbServices;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox tbrequisitionNo;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rToolStripMenuItem;
        private System.Windows.Forms.PictureBox pbStatus;
        private System.Windows.Forms.TextBox tbSpecies;
        private System.Windows.Forms.Label label14;
        /// <summary>
        /// Its text is copied unchanged into blMapping.weight and from there into the
        /// patient_weight table.
        /// </summary>
        private System.Windows.Forms.TextBox tbWeight;

        /// <summary>
        /// Creates and lays out the two tabs. "Clinic" holds patient, client and work-request
        /// fields with the census and request buttons; "Status" holds the IDs, message list and
        /// client control. It also wires every click handler and Load to Form1_Load, and loads the
        /// client control's saved state from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIMSScr));
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            textBox1 = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            listBox1 = new System.Windows.Forms.ListBox();
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            rToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            clearListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPage2 = new System.Windows.Forms.TabPage();
            tbSpecies = new System.Windows.Forms.TextBox();
            label14 = new System.Windows.Forms.Label();
            pbStatus = new System.Windows.Forms.PictureBox();
            label12 = new System.Windows.Forms.Label();
            cbPatientBreed = new System.Windows.Forms.ComboBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label13 = new System.Windows.Forms.Label();
            tbrequisitionNo = new System.Windows.Forms.TextBox();
            clbServices = new System.Windows.Forms.CheckedListBox();
            button7 = new System.Windows.Forms.Button();
            button6 = new System.Windows.Forms.Button();
            button5 = new System.Windows.Forms.Button();
            label8 = new System.Windows.Forms.Label();
            button4 = new System.Windows.Forms.Button();
            button3 = new System.Windows.Forms.Button();
            label11 = new System.Windows.Forms.Label();
            tbPatientName = new System.Windows.Forms.TextBox();
            label10 = new System.Windows.Forms.Label();
            tbClientName = new System.Windows.Forms.TextBox();
            cbPatientId = new System.Windows.Forms.ComboBox();
            label9 = new System.Windows.Forms.Label();
            cbClientId = new System.Windows.Forms.ComboBox();
            label7 = new System.Windows.Forms.Label();
            tabPage1 = new System.Windows.Forms.TabPage();
            axIDEXXClient1 = new AxIDEXXClientLib.AxIDEXXClient();
            btnResult = new System.Windows.Forms.Button();
            tbWeight = new System.Windows.Forms.TextBox();
            menuStrip1.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pbStatus)).BeginInit();
            groupBox1.SuspendLayout();
            tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(axIDEXXClient1)).BeginInit();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(18, 120);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(132, 21);
            button1.TabIndex = 1;
            button1.Text = "Send Reg. ...";
            button1.UseVisualStyleBackColor = true;
            button1.Visible = false;
            button1.Click += button1_Click;
            // 
            // button2
            // 
            button2.Location = new System.Drawing.Point(29, 238);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(132, 26);
            button2.TabIndex = 2;
            button2.Text = "XML res, Ack";
            button2.UseVisualStyleBackColor = true;
            button2.Click += button2_Click;
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.SystemColors.Info;
            label1.Location = new System.Drawing.Point(62, 27);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(200, 13);
            label1.TabIndex = 3;
            label1.Text = "xx";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(15, 27);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(41, 13);
            label2.TabIndex = 4;
            label2.Text = "ThisID:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(15, 51);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(47, 13);
            label3.TabIndex = 5;
            label3.Text = "IVLS ID:";
            // 
            // label4
            // 
            label4.BackColor = System.Drawing.SystemColors.Info;
            label4.Location = new System.Drawing.Point(62, 51);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(200, 13);
            label4.TabIndex = 6;
            label4.Text = "xx";
            // 
            // textBox1
            // 
            textBox1.Location = new System.Drawing.Point(18, 76);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(244, 20);
            textBox1.TabIndex = 7;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(15, 198);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(17, 13);
            label5.TabIndex = 8;
            label5.Text = "xx";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(281, 330);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(37, 13);
            label6.TabIndex = 9;
            label6.Text = "?????";
            // 
            // listBox1
            // 
            listBox1.FormattingEnabled = true;
            listBox1.Location = new System.Drawing.Point(284, 58);
            listBox1.Name = "listBox1";
            listBox1.Size = new System.Drawing.Size(259, 264);
            listBox1.TabIndex = 10;
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { fileToolStripMenuItem, editToolStripMenuItem });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(554, 24);
            menuStrip1.TabIndex = 11;
            menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { saveToolStripMenuItem, rToolStripMenuItem, exitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            fileToolStripMenuItem.Text = "File";
            // 
            // saveToolStripMenuItem
            // 
            saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            saveToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            saveToolStripMenuItem.Text = "Save";
            saveToolStripMenuItem.Click += saveToolStripMenuItem_Click;
            // 
            // rToolStripMenuItem
            // 
            rToolStripMenuItem.Name = "rToolStripMenuItem";
            rToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            rToolStripMenuItem.Text = "Reconnect";
            rToolStripMenuItem.Click += rToolStripMenuItem_Click;
            // 
            // exitToolStripMenuItem
            // 
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            exitToolStripMenuItem.Text = "Exit";
            exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
            // 
            // editToolStripMenuItem
            // 
            editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { clearListToolStripMenuItem });
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            editToolStripMenuItem.Text = "Edit";
            editToolStripMenuItem.Click += editToolStripMenuItem_Click;
            // 
            // clearListToolStripMenuItem
            // 
            clearListToolStripMenuItem.Name = "clearListToolStripMenuItem";
            clearListToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            clearListToolStripMenuItem.Text = "Clear list";
            clearListToolStripMenuItem.Click += clearListToolStripMenuItem_Click;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 24);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(554, 384);
            tabControl1.TabIndex = 12;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(tbWeight);
            tabPage2.Controls.Add(tbSpecies);
            tabPage2.Controls.Add(label14);
            tabPage2.Controls.Add(pbStatus);
            tabPage2.Controls.Add(label12);
            tabPage2.Controls.Add(cbPatientBreed);
            tabPage2.Controls.Add(groupBox1);
            tabPage2.Controls.Add(button4);
            tabPage2.Controls.Add(button3);
            tabPage2.Controls.Add(label11);
            tabPage2.Controls.Add(tbPatientName);
            tabPage2.Controls.Add(label10);
            tabPage2.Controls.Add(tbClientName);
            tabPage2.Controls.Add(cbPatientId);
            tabPage2.Controls.Add(label9);
            tabPage2.Controls.Add(cbClientId);
            tabPage2.Controls.Add(label7);
            tabPage2.Location = new System.Drawing.Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new System.Windows.Forms.Padding(3);
            tabPage2.Size = new System.Drawing.Size(546, 358);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Clinic";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // tbSpecies
            // 
            tbSpecies.Location = new System.Drawing.Point(90, 154);
            tbSpecies.Name = "tbSpecies";
            tbSpecies.Size = new System.Drawing.Size(138, 20);
            tbSpecies.TabIndex = 17;
            tbSpecies.Text = "CANINE";
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(20, 154);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(45, 13);
            label14.TabIndex = 16;
            label14.Text = "Species";
            // 
            // pbStatus
            // 
            pbStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            pbStatus.Location = new System.Drawing.Point(505, 6);
            pbStatus.Name = "pbStatus";
            pbStatus.Size = new System.Drawing.Size(33, 33);
            pbStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pbStatus.TabIndex = 15;
            pbStatus.TabStop = false;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(20, 182);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(35, 13);
            label12.TabIndex = 14;
            label12.Text = "Breed";
            // 
            // cbPatientBreed
            // 
            cbPatientBreed.FormattingEnabled = true;
            cbPatientBreed.Items.AddRange(new object[] { "Labrador Retriever", "German Shepherd", "Yorkshire Terrier", "Golden Retriever", "Beagle", "Boxer", "Bulldog", "Dachshund", "Poodle" });
            cbPatientBreed.Location = new System.Drawing.Point(92, 182);
            cbPatientBreed.Name = "cbPatientBreed";
            cbPatientBreed.Size = new System.Drawing.Size(136, 21);
            cbPatientBreed.TabIndex = 13;
            cbPatientBreed.Text = "Labrador Retriever";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label13);
            groupBox1.Controls.Add(tbrequisitionNo);
            groupBox1.Controls.Add(clbServices);
            groupBox1.Controls.Add(button7);
            groupBox1.Controls.Add(button6);
            groupBox1.Controls.Add(button5);
            groupBox1.Controls.Add(label8);
            groupBox1.Location = new System.Drawing.Point(270, 36);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(268, 311);
            groupBox1.TabIndex = 12;
            groupBox1.TabStop = false;
            groupBox1.Text = "Work request";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(18, 17);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(77, 13);
            label13.TabIndex = 17;
            label13.Text = "Requisition no.";
            // 
            // tbrequisitionNo
            // 
            tbrequisitionNo.Location = new System.Drawing.Point(96, 14);
            tbrequisitionNo.Name = "tbrequisitionNo";
            tbrequisitionNo.Size = new System.Drawing.Size(134, 20);
            tbrequisitionNo.TabIndex = 16;
            tbrequisitionNo.Text = "DK9999";
            // 
            // clbServices
            // 
            clbServices.FormattingEnabled = true;
            clbServices.Items.AddRange(new object[] { "ALB", "ALKP", "BUN", "CA", "CREA", "Test" });
            clbServices.Location = new System.Drawing.Point(96, 40);
            clbServices.Name = "clbServices";
            clbServices.Size = new System.Drawing.Size(134, 124);
            clbServices.TabIndex = 15;
            // 
            // button7
            // 
            button7.Enabled = false;
            button7.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            button7.Location = new System.Drawing.Point(21, 252);
            button7.Name = "button7";
            button7.Size = new System.Drawing.Size(209, 32);
            button7.TabIndex = 14;
            button7.Text = "Results from IVLS";
            button7.UseVisualStyleBackColor = true;
            // 
            // button6
            // 
            button6.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            button6.Location = new System.Drawing.Point(21, 211);
            button6.Name = "button6";
            button6.Size = new System.Drawing.Size(209, 35);
            button6.TabIndex = 13;
            button6.Text = "Delete  request";
            button6.UseVisualStyleBackColor = false;
            button6.Click += button6_Click;
            // 
            // button5
            // 
            button5.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            button5.Location = new System.Drawing.Point(21, 170);
            button5.Name = "button5";
            button5.Size = new System.Drawing.Size(209, 35);
            button5.TabIndex = 12;
            button5.Text = "Send request";
            button5.UseVisualStyleBackColor = false;
            button5.Click += button5_Click;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(18, 43);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(43, 13);
            label8.TabIndex = 2;
            label8.Text = "Service";
            // 
            // button4
            // 
            button4.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            button4.Location = new System.Drawing.Point(23, 276);
            button4.Name = "button4";
            button4.Size = new System.Drawing.Size(205, 34);
            button4.TabIndex = 11;
            button4.Text = "Send census (check out)";
            button4.UseVisualStyleBackColor = false;
            button4.Click += button4_Click;
            // 
            // button3
            // 
            button3.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            button3.Location = new System.Drawing.Point(23, 224);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(205, 35);
            button3.TabIndex = 10;
            button3.Text = "Send census (check in)";
            button3.UseVisualStyleBackColor = false;
            button3.Click += button3_Click;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(20, 127);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(35, 13);
            label11.TabIndex = 9;
            label11.Text = "Name";
            // 
            // tbPatientName
            // 
            tbPatientName.Location = new System.Drawing.Point(91, 127);
            tbPatientName.Name = "tbPatientName";
            tbPatientName.Size = new System.Drawing.Size(138, 20);
            tbPatientName.TabIndex = 8;
            tbPatientName.Text = "Zimba";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(20, 60);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(35, 13);
            label10.TabIndex = 7;
            label10.Text = "Name";
            // 
            // tbClientName
            // 
            tbClientName.Location = new System.Drawing.Point(91, 60);
            tbClientName.Name = "tbClientName";
            tbClientName.Size = new System.Drawing.Size(138, 20);
            tbClientName.TabIndex = 6;
            tbClientName.Text = "Esbern Snare";
            // 
            // cbPatientId
            // 
            cbPatientId.FormattingEnabled = true;
            cbPatientId.Location = new System.Drawing.Point(91, 100);
            cbPatientId.Name = "cbPatientId";
            cbPatientId.Size = new System.Drawing.Size(87, 21);
            cbPatientId.TabIndex = 5;
            cbPatientId.Text = "4711A001";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(20, 103);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(51, 13);
            label9.TabIndex = 4;
            label9.Text = "PatientID";
            // 
            // cbClientId
            // 
            cbClientId.FormattingEnabled = true;
            cbClientId.Location = new System.Drawing.Point(91, 33);
            cbClientId.Name = "cbClientId";
            cbClientId.Size = new System.Drawing.Size(87, 21);
            cbClientId.TabIndex = 1;
            cbClientId.Text = "4711";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(20, 36);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(44, 13);
            label7.TabIndex = 0;
            label7.Text = "ClientID";
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(axIDEXXClient1);
            tabPage1.Controls.Add(btnResult);
            tabPage1.Controls.Add(listBox1);
            tabPage1.Controls.Add(label5);
            tabPage1.Controls.Add(label6);
            tabPage1.Controls.Add(label1);
            tabPage1.Controls.Add(button1);
            tabPage1.Controls.Add(label2);
            tabPage1.Controls.Add(textBox1);
            tabPage1.Controls.Add(label3);
            tabPage1.Controls.Add(label4);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(546, 358);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Status";
            tabPage1.UseVisualStyleBackColor = true;
            tabPage1.Click += tabPage1_Click;
            // 
            // axIDEXXClient1
            // 
            axIDEXXClient1.Enabled = true;
            axIDEXXClient1.Location = new System.Drawing.Point(18, 265);
            axIDEXXClient1.Name = "axIDEXXClient1";
            axIDEXXClient1.OcxState = (System.Windows.Forms.AxHost.State)resources.GetObject("axIDEXXClient1.OcxState");
            axIDEXXClient1.Size = new System.Drawing.Size(28, 26);
            axIDEXXClient1.TabIndex = 13;
            // 
            // btnResult
            // 
            btnResult.BackColor = System.Drawing.Color.WhiteSmoke;
            btnResult.Enabled = false;
            btnResult.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            btnResult.Location = new System.Drawing.Point(284, 12);
            btnResult.Name = "btnResult";
            btnResult.Size = new System.Drawing.Size(259, 38);
            btnResult.TabIndex = 15;
            btnResult.Text = "Results from IVLS";
            btnResult.UseVisualStyleBackColor = false;
            // 
            // tbWeight
            // 
            tbWeight.Location = new System.Drawing.Point(92, 206);
            tbWeight.Name = "tbWeight";
            tbWeight.Size = new System.Drawing.Size(138, 20);
            tbWeight.TabIndex = 18;
            tbWeight.Text = "2,55";
            // 
            // PIMSScr
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(554, 408);
            Controls.Add(tabControl1);
            Controls.Add(button2);
            Controls.Add(menuStrip1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            MaximizeBox = false;
            Name = "PIMSScr";
            ShowInTaskbar = false;
            Text = "NS Vetvision IVLS v2 [PIMS], test";
            Load += Form1_Load;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            tabControl1.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pbStatus)).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(axIDEXXClient1)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Builds a layout like InitializeComponent with fewer controls. It has no species, weight
        /// or status picture and no items under the File menu, and it never creates axIDEXXClient1
        /// or loads its saved state. The form is named "Form1" and offers five service codes.
        /// </summary>
        private void InitializeComponentXX()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIMSScr));
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            textBox1 = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            listBox1 = new System.Windows.Forms.ListBox();
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            clearListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPage2 = new System.Windows.Forms.TabPage();
            label12 = new System.Windows.Forms.Label();
            cbPatientBreed = new System.Windows.Forms.ComboBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label13 = new System.Windows.Forms.Label();
            tbrequisitionNo = new System.Windows.Forms.TextBox();
            clbServices = new System.Windows.Forms.CheckedListBox();
            button7 = new System.Windows.Forms.Button();
            button6 = new System.Windows.Forms.Button();
            button5 = new System.Windows.Forms.Button();
            label8 = new System.Windows.Forms.Label();
            button4 = new System.Windows.Forms.Button();
            button3 = new System.Windows.Forms.Button();
            label11 = new System.Windows.Forms.Label();
            tbPatientName = new System.Windows.Forms.TextBox();
            label10 = new System.Windows.Forms.Label();
            tbClientName = new System.Windows.Forms.TextBox();
            cbPatientId = new System.Windows.Forms.ComboBox();
            label9 = new System.Windows.Forms.Label();
            cbClientId = new System.Windows.Forms.ComboBox();
            label7 = new System.Windows.Forms.Label();
            tabPage1 = new System.Windows.Forms.TabPage();
            // axIDEXXClient1, pbStatus, tbSpecies and tbWeight are not constructed in this method,
            // so their fields keep whatever value they already hold.
            btnResult = new System.Windows.Forms.Button();
            menuStrip1.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPage2.SuspendLayout();
            groupBox1.SuspendLayout();
            tabPage1.SuspendLayout();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(18, 120);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(132, 21);
            button1.TabIndex = 1;
            button1.Text = "Send Reg. ...";
            button1.UseVisualStyleBackColor = true;
            // Hidden, so the file-send path in button1_Click cannot be reached from this button.
            button1.Visible = false;
            button1.Click += button1_Click;
            // 
            // button2
            // 
            button2.Location = new System.Drawing.Point(29, 238);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(132, 26);
            button2.TabIndex = 2;
            button2.Text = "XML res, Ack";
            button2.UseVisualStyleBackColor = true;
            // Clicking sends the fixed ack with message ID "99" through button2_Click.
            button2.Click += button2_Click;
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.SystemColors.Info;
            label1.Location = new System.Drawing.Point(62, 27);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(200, 13);
            label1.TabIndex = 3;
            label1.Text = "xx";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(15, 27);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(41, 13);
            label2.TabIndex = 4;
            label2.Text = "ThisID:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(15, 51);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(47, 13);
            label3.TabIndex = 5;
            label3.Text = "IVLS ID:";
            // 
            // label4
            // 
            label4.BackColor = System.Drawing.SystemColors.Info;
            label4.Location = new System.Drawing.Point(62, 51);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(200, 13);
            label4.TabIndex = 6;
            label4.Text = "xx";
            // 
            // textBox1
            // 
            textBox1.Location = new System.Drawing.Point(18, 76);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(244, 20);
            textBox1.TabIndex = 7;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(15, 198);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(17, 13);
            label5.TabIndex = 8;
            label5.Text = "xx";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(281, 330);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(37, 13);
            label6.TabIndex = 9;
            label6.Text = "?????";
            // 
            // listBox1
            // 
            listBox1.FormattingEnabled = true;
            listBox1.Location = new System.Drawing.Point(284, 58);
            listBox1.Name = "listBox1";
            listBox1.Size = new System.Drawing.Size(259, 264);
            listBox1.TabIndex = 10;
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { fileToolStripMenuItem, editToolStripMenuItem });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(554, 24);
            menuStrip1.TabIndex = 11;
            menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            fileToolStripMenuItem.Text = "File";
            // 
            // editToolStripMenuItem
            // 
            editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { clearListToolStripMenuItem });
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            editToolStripMenuItem.Text = "Edit";
            editToolStripMenuItem.Click += editToolStripMenuItem_Click;
            // 
            // clearListToolStripMenuItem
            // 
            clearListToolStripMenuItem.Name = "clearListToolStripMenuItem";
            clearListToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            clearListToolStripMenuItem.Text = "Clear list";
            clearListToolStripMenuItem.Click += clearListToolStripMenuItem_Click;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 24);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(554, 384);
            tabControl1.TabIndex = 12;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(label12);
            tabPage2.Controls.Add(cbPatientBreed);
            tabPage2.Controls.Add(groupBox1);
            tabPage2.Controls.Add(button4);
            tabPage2.Controls.Add(button3);
            tabPage2.Controls.Add(label11);
            tabPage2.Controls.Add(tbPatientName);
            tabPage2.Controls.Add(label10);
            tabPage2.Controls.Add(tbClientName);
            tabPage2.Controls.Add(cbPatientId);
            tabPage2.Controls.Add(label9);
            tabPage2.Controls.Add(cbClientId);
            tabPage2.Controls.Add(label7);
            tabPage2.Location = new System.Drawing.Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new System.Windows.Forms.Padding(3);
            tabPage2.Size = new System.Drawing.Size(546, 358);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Clinic";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(20, 182);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(35, 13);
            label12.TabIndex = 14;
            label12.Text = "Breed";
            // 
            // cbPatientBreed
            // 
            cbPatientBreed.FormattingEnabled = true;
            cbPatientBreed.Items.AddRange(new object[] { "Labrador Retriever", "German Shepherd", "Yorkshire Terrier", "Golden Retriever", "Beagle", "Boxer", "Bulldog", "Dachshund", "Poodle" });
            cbPatientBreed.Location = new System.Drawing.Point(92, 182);
            cbPatientBreed.Name = "cbPatientBreed";
            cbPatientBreed.Size = new System.Drawing.Size(136, 21);
            cbPatientBreed.TabIndex = 13;
            cbPatientBreed.Text = "Labrador Retriever";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label13);
            groupBox1.Controls.Add(tbrequisitionNo);
            groupBox1.Controls.Add(clbServices);
            groupBox1.Controls.Add(button7);
            groupBox1.Controls.Add(button6);
            groupBox1.Controls.Add(button5);
            groupBox1.Controls.Add(label8);
            // Placed 12 pixels higher than in InitializeComponent, where the status picture
            // occupies the top-right corner.
            groupBox1.Location = new System.Drawing.Point(270, 24);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(268, 311);
            groupBox1.TabIndex = 12;
            groupBox1.TabStop = false;
            groupBox1.Text = "Work request";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(18, 17);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(72, 13);
            label13.TabIndex = 17;
            label13.Text = "requisition no.";
            // 
            // tbrequisitionNo
            // 
            tbrequisitionNo.Location = new System.Drawing.Point(96, 14);
            tbrequisitionNo.Name = "tbrequisitionNo";
            tbrequisitionNo.Size = new System.Drawing.Size(134, 20);
            tbrequisitionNo.TabIndex = 16;
            // The default requisition number is what button5_Click sends and button6_Click looks
            // up when the field is left unchanged.
            tbrequisitionNo.Text = "DK9999";
            // 
            // clbServices
            // 
            clbServices.FormattingEnabled = true;
            // The same codes as in InitializeComponent minus "Test"; each checked code becomes one
            // service_cd row.
            clbServices.Items.AddRange(new object[] { "ALB", "ALKP", "BUN", "CA", "CREA" });
            clbServices.Location = new System.Drawing.Point(96, 40);
            clbServices.Name = "clbServices";
            clbServices.Size = new System.Drawing.Size(134, 124);
            clbServices.TabIndex = 15;
            // 
            // button7
            // 
            button7.Enabled = false;
            button7.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            button7.Location = new System.Drawing.Point(21, 252);
            button7.Name = "button7";
            button7.Size = new System.Drawing.Size(209, 32);
            button7.TabIndex = 14;
            button7.Text = "Results from IVLS";
            button7.UseVisualStyleBackColor = true;
            // 
            // button6
            // 
            button6.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            button6.Location = new System.Drawing.Point(21, 211);
            button6.Name = "button6";
            button6.Size = new System.Drawing.Size(209, 35);
            button6.TabIndex = 13;
            button6.Text = "Delete  request";
            button6.UseVisualStyleBackColor = false;
            button6.Click += button6_Click;
            // 
            // button5
            // 
            button5.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            button5.Location = new System.Drawing.Point(21, 170);
            button5.Name = "button5";
            button5.Size = new System.Drawing.Size(209, 35);
            button5.TabIndex = 12;
            button5.Text = "Send request";
            button5.UseVisualStyleBackColor = false;
            button5.Click += button5_Click;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(18, 43);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(43, 13);
            label8.TabIndex = 2;
            label8.Text = "Service";
            // 
            // button4
            // 
            button4.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            button4.Location = new System.Drawing.Point(23, 276);
            button4.Name = "button4";
            button4.Size = new System.Drawing.Size(205, 34);
            button4.TabIndex = 11;
            button4.Text = "Send census (check out)";
            button4.UseVisualStyleBackColor = false;
            button4.Click += button4_Click;
            // 
            // button3
            // 
            button3.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            button3.Location = new System.Drawing.Point(23, 224);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(205, 35);
            button3.TabIndex = 10;
            button3.Text = "Send census (check in)";
            button3.UseVisualStyleBackColor = false;
            button3.Click += button3_Click;
            // 
            // label11
            // 
            label11.AutoSize = true;
            // The patient name and ID rows sit lower here than in InitializeComponent because this
            // layout has no species row below them.
            label11.Location = new System.Drawing.Point(20, 144);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(35, 13);
            label11.TabIndex = 9;
            label11.Text = "Name";
            // 
            // tbPatientName
            // 
            tbPatientName.Location = new System.Drawing.Point(91, 144);
            tbPatientName.Name = "tbPatientName";
            tbPatientName.Size = new System.Drawing.Size(138, 20);
            tbPatientName.TabIndex = 8;
            tbPatientName.Text = "Zimba";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(20, 60);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(35, 13);
            label10.TabIndex = 7;
            label10.Text = "Name";
            // 
            // tbClientName
            // 
            tbClientName.Location = new System.Drawing.Point(91, 60);
            tbClientName.Name = "tbClientName";
            tbClientName.Size = new System.Drawing.Size(138, 20);
            tbClientName.TabIndex = 6;
            tbClientName.Text = "Esbern Snare";
            // 
            // cbPatientId
            // 
            cbPatientId.FormattingEnabled = true;
            cbPatientId.Location = new System.Drawing.Point(91, 117);
            cbPatientId.Name = "cbPatientId";
            cbPatientId.Size = new System.Drawing.Size(87, 21);
            cbPatientId.TabIndex = 5;
            cbPatientId.Text = "4711A001";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(20, 120);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(51, 13);
            label9.TabIndex = 4;
            label9.Text = "PatientID";
            // 
            // cbClientId
            // 
            cbClientId.FormattingEnabled = true;
            cbClientId.Location = new System.Drawing.Point(91, 33);
            cbClientId.Name = "cbClientId";
            cbClientId.Size = new System.Drawing.Size(87, 21);
            cbClientId.TabIndex = 1;
            cbClientId.Text = "4711";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(20, 36);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(44, 13);
            label7.TabIndex = 0;
            label7.Text = "ClientID";
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(btnResult);
            tabPage1.Controls.Add(listBox1);
            tabPage1.Controls.Add(label5);
            tabPage1.Controls.Add(label6);
            tabPage1.Controls.Add(label1);
            tabPage1.Controls.Add(button1);
            tabPage1.Controls.Add(label2);
            tabPage1.Controls.Add(textBox1);
            tabPage1.Controls.Add(label3);
            tabPage1.Controls.Add(label4);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(546, 358);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Status";
            tabPage1.UseVisualStyleBackColor = true;
            tabPage1.Click += tabPage1_Click;
            // 
            // axIDEXXClient1
            // 
            axIDEXXClient1.Enabled = true;
            axIDEXXClient1.Location = new System.Drawing.Point(18, 265);
            axIDEXXClient1.Name = "axIDEXXClient1";
            axIDEXXClient1.Size = new System.Drawing.Size(28, 26);
            axIDEXXClient1.TabIndex = 13;
            // 
            // btnResult
            // 
            btnResult.BackColor = System.Drawing.Color.WhiteSmoke;
            btnResult.Enabled = false;
            btnResult.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            btnResult.Location = new System.Drawing.Point(284, 12);
            btnResult.Name = "btnResult";
            btnResult.Size = new System.Drawing.Size(259, 38);
            btnResult.TabIndex = 15;
            btnResult.Text = "Results from IVLS";
            btnResult.UseVisualStyleBackColor = false;
            // 
            // PIMSScr
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(554, 408);
            Controls.Add(tabControl1);
            Controls.Add(button2);
            Controls.Add(menuStrip1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            // The designer icon is replaced during Form1_Load by the icons loaded from the
            // embedded resources.
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            MaximizeBox = false;
            Name = "Form1";
            Text = "NS Vetvision IVLS v2 [PIMS], test";
            // The same Load wiring as in InitializeComponent, so Form1_Load still runs twice and
            // relies on isOnLoad.
            Load += Form1_Load;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            tabControl1.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            // Layout resumes only after every control is configured, so the form is laid out once
            // instead of after each property change.
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
