using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using TQANETRemotableObjects;

namespace TQANETRemotableClient
{
    #region RemoteForm class
    [ComVisibleAttribute(true)]
    public class RemoteForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox textBox1;
        /// <summary>
        /// Null until Open, Open/Send/Close or OpenChannel sets it; reset to null by the timer,
        /// CloseChannel and some failed sends.
        /// </summary>
        TQARemotableObject remoteObject = null;

        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.TextBox tbIP;
        private System.Windows.Forms.Button btnOpenClose;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Button btnSendLoop;

        Container components = null;

        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread, never alongside a button
        /// handler.
        /// </summary>
        System.Windows.Forms.Timer opentime = new System.Windows.Forms.Timer();

        TcpChannel _chan = null;
        

        private int IPCPort = 8087;
        private string IPCsoapName = "IPCHelloWorld.soap";

        public bool IsConnected = false;

        /// <summary>
        /// New per form instance; shown in the title, used as the ResponseObject ID and as the
        /// prefix of each text message.
        /// </summary>
        private Guid appId = Guid.NewGuid();


        #region RemoteForm()
        public RemoteForm()
        {
            InitializeComponent();            
        }
        #endregion

        #region Dispose()
        /// <summary>
        /// Clean up the components of the form
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.tbIP = new System.Windows.Forms.TextBox();
            this.btnOpenClose = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.btnSendLoop = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(656, 74);
            this.textBox1.TabIndex = 0;
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(105, 265);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(76, 36);
            this.btnSend.TabIndex = 1;
            this.btnSend.Text = "Send text";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(12, 265);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(87, 36);
            this.btnOpen.TabIndex = 2;
            this.btnOpen.Text = "Open";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // tbIP
            // 
            this.tbIP.Location = new System.Drawing.Point(337, 274);
            this.tbIP.Name = "tbIP";
            this.tbIP.Size = new System.Drawing.Size(134, 20);
            this.tbIP.TabIndex = 3;
            this.tbIP.Text = "localhost";
            // 
            // btnOpenClose
            // 
            this.btnOpenClose.Location = new System.Drawing.Point(506, 272);
            this.btnOpenClose.Name = "btnOpenClose";
            this.btnOpenClose.Size = new System.Drawing.Size(114, 29);
            this.btnOpenClose.TabIndex = 4;
            this.btnOpenClose.Text = "Open/Send/Close";
            this.btnOpenClose.UseVisualStyleBackColor = true;
            this.btnOpenClose.Click += new System.EventHandler(this.btnOpenClose_Click);
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(0, 80);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox2.Size = new System.Drawing.Size(656, 167);
            this.textBox2.TabIndex = 5;
            // 
            // btnSendLoop
            // 
            this.btnSendLoop.Location = new System.Drawing.Point(197, 265);
            this.btnSendLoop.Name = "btnSendLoop";
            this.btnSendLoop.Size = new System.Drawing.Size(76, 36);
            this.btnSendLoop.TabIndex = 6;
            this.btnSendLoop.Text = "Send loop";
            this.btnSendLoop.UseVisualStyleBackColor = true;
            this.btnSendLoop.Click += new System.EventHandler(this.btnSendLoop_Click);
            // 
            // RemoteForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(656, 322);
            this.Controls.Add(this.btnSendLoop);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.btnOpenClose);
            this.Controls.Add(this.tbIP);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.textBox1);
            this.Name = "Form1";
            this.Text = "RemoteClient ";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Main()
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new RemoteForm());
        }
        #endregion

        #region btnSend_Click()
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSend_Click(object sender, System.EventArgs e)
        {
            try
            {
                Random rand = new Random();
                try
                {
                    // SendToChannel handles socket errors itself and does nothing without a proxy,
                    // so a missing proxy first fails at the SetMessage below and ends in the
                    // warning box.
                    this.SendToChannel("OK");
                }
                catch (System.Net.Sockets.SocketException se)
                {
                    Console.WriteLine("Error: {0}", se.ErrorCode);
                }
                // 500 to 1899 ms, as Next excludes its upper bound; with 1000 ms and two result
                // rows the handler sleeps 3 s while sending, 1 s after the query and 2 s over the
                // rows, about 6 s with the form frozen.
                int delay = rand.Next(500, 1900);
                ResponseObject response = new ResponseObject();
                // Set to appId so the check in getText passes.
                response.ID = appId.ToString();
                response.protocolName = "e-vet-plus";
                textBox2.Clear();
                Console.WriteLine("SEND");
                for (int i = 0; i < 3; i++)
                {
                    // Sends "<appId>:<textBox1 text> X 0" through "... X 2", one per delay.
                    remoteObject.SetMessage(getText(response) + " X " + i.ToString());
                    Thread.Sleep(delay);
                }
                Console.WriteLine("GET");
                Console.WriteLine(remoteObject.GetMessage("key", TQARemotableObject.EntryType.Data));
                byte[] bytes = remoteObject.GetMessageBytes(response, "key.RPCExchange", TQARemotableObject.EntryType.Data);
                bool hasRows = remoteObject.ExecuteQuery(response, "select * from keys", TQARemotableObject.EntryType.Data);
                Thread.Sleep(delay);
                // Reads rows until EOL returns true for this response, appending each row's id
                // value to textBox2.
                while (!remoteObject.EOL(response))
                {
                    string id = remoteObject.GetMessage(response, "id", TQARemotableObject.EntryType.Data);
                    this.textBox2.AppendText(id + Environment.NewLine);
                    Console.WriteLine("res: {0}, {1}, {2}", id, bytes.Length, hasRows);
                    Thread.Sleep(delay);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Warning");
            }
        }
        #endregion

        private string getIPcUrl()
        {
            return string.Format("tcp://{0}:{1}/{2}", this.tbIP.Text, this.IPCPort, this.IPCsoapName);
        }
        /// <summary>
        /// OpenChannel
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool OpenChannel(string url)
        {
            // Registered outside the try, so a registration failure reaches the caller; a
            // GetObject failure only leaves remoteObject null, and true is returned either way, so
            // callers must test remoteObject.
            this._chan = new TcpChannel();
            ChannelServices.RegisterChannel(this._chan);

            try
            {
                // GetObject builds a proxy without contacting the server, so an unreachable server
                // shows up only at the first remote call.
                this.remoteObject = (TQARemotableObject)
                    System.Activator.GetObject(typeof(TQARemotableObject), url);
            }
            catch (System.Exception z)
            {
                this.remoteObject = null;
            }

            return true;
        }

        /// <summary>
        /// CloseChannel
        /// </summary>
        /// <returns></returns>
        public bool CloseChannel()
        {
            // Unregisters whichever channel _chan last held, from OpenChannel or Open; the timer
            // is left running.
            ChannelServices.UnregisterChannel(this._chan);
            this.remoteObject = null;

            Console.WriteLine("CLOSE");

            return true;
        }

        /// <summary>
        /// GetCommand
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public string GetCommand(string msg)
        {
            // Returns an empty string when there is no proxy.
            string data = string.Empty;
            if (this.remoteObject != null)
            {
                data = this.remoteObject.GetMessage(msg, TQARemotableObject.EntryType.Data);
            }

            return data;
        }

        /// <summary>
        /// SendToChannelAndDo
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public byte[] SendToChannelAndDo(string ID, string msg)
        {
            // Null when there is no proxy or the call fails; ID doubles as the protocol name.
            byte[] bytes = null;
            ResponseObject obj = null;
            try
            {
                obj = new ResponseObject();
                obj.ID = ID;
                obj.protocolName = ID;
                if (this.remoteObject != null)
                {
                    bytes = this.remoteObject.GetMessageBytes(obj, msg, TQARemotableObject.EntryType.Data);
                }
                else
                {
                    Console.WriteLine("rClient not connected: {0}", ID);
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("rClient.error: {0}", exc.Message);
            }

            return bytes;
        }

        /// <summary>
        /// SendToChannel
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SendToChannel(string msg)
        {

            // A SocketException clears IsConnected but keeps the proxy; any other failure drops
            // the proxy and leaves IsConnected unchanged. The result is the flag, not whether this
            // send succeeded.
            if (this.remoteObject != null)
            {
                try
                {
                    this.remoteObject.SetMessage(msg);
                }
                catch (SocketException se)
                {
                    this.IsConnected = false;
                }
                catch (Exception exc)
                {
                    this.remoteObject = null;
                }
            }

            return this.IsConnected;
        }


        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                // _chan is the channel the timer and CloseChannel later unregister.
                _chan = new TcpChannel();
                ChannelServices.RegisterChannel(_chan);
                string url = this.getIPcUrl();
                remoteObject = (TQARemotableObject)Activator.GetObject(typeof(TQARemotableObject),
                                                                         url);
                opentime.Start();
                // Reached only when registration and GetObject succeed; on failure the buttons
                // keep their closed state.
                this.ifOpen(true);
            }
            catch (System.Exception cantOpenExc)
            {
                MessageBox.Show(cantOpenExc.Message, "Warning");
            }
        }

        /// <summary>
        /// Send buttons are enabled only while a proxy is open; the open buttons and host box are
        /// disabled meanwhile, so the URL cannot change and Open/Send/Close cannot replace
        /// remoteObject.
        /// </summary>
        private void ifOpen(bool b)
        {
            this.btnSend.Enabled = b;
            this.btnSendLoop.Enabled = b;
            this.btnOpen.Enabled = !b;
            this.btnOpenClose.Enabled = !b;
            this.tbIP.Enabled = !b;
        }

        private string getText(ResponseObject obj)
        {
            Console.WriteLine("ID:{0}", obj.ID);
            // A mismatch only shows a message box and the text is still returned; with textBox1
            // "hello" the result is "<appId>:hello".
            if (!appId.ToString().Equals(obj.ID))
            {
                MessageBox.Show("Der er ikke overensstemmelse ");
            }
            return string.Format("{0}:{1}", appId, this.textBox1.Text);
        }
        private void btnOpenClose_Click(object sender, EventArgs e)
        {
            // Uses its own local channel, independent of _chan, and unregisters it before
            // returning, also when a call fails.
            TcpChannel chan = new TcpChannel();
            try
            {
                Console.WriteLine("SEND");
                ChannelServices.RegisterChannel(chan);
                string url = this.getIPcUrl();
                ResponseObject response = new ResponseObject();
                response.ID = appId.ToString();

                remoteObject = (TQARemotableObject)Activator.GetObject(typeof(TQARemotableObject),
                                                                         url);
                remoteObject.SetMessage(getText(response));
                byte[] sendBytes = new byte[122];
                for (int i = 0; i < sendBytes.Length; i++)
                {
                    sendBytes[i] = (byte)'@';
                }
                remoteObject.SendMessageBytes(response, "XML", sendBytes, TQARemotableObject.EntryType.Data);
                // Cleared because chan is unregistered in finally and the proxy would have no
                // channel behind it.
                remoteObject = null;

                Console.WriteLine("CLOSE");
            }
            catch (System.Exception se)
            {
                MessageBox.Show(se.Message, "Warning");
            }
            finally
            {
                // RegisterChannel may have thrown, leaving chan unregistered, and unregistering a
                // channel that is not registered would throw from finally.
                if (Array.IndexOf(ChannelServices.RegisteredChannels, chan) >= 0)
                    ChannelServices.UnregisterChannel(chan);
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // 60000 ms, one minute after Open.
            opentime.Interval = 1000 * 60 * 1;
            opentime.Tick += new EventHandler(opentime_Tick);
            // Send buttons stay disabled until Open succeeds.
            this.btnSend.Enabled = false;
            this.btnSendLoop.Enabled = false;
            this.Text = Text + ":" + appId.ToString();
        }
        void opentime_Tick(object sender, System.EventArgs e)
        {
            try
            {
                // With no proxy nothing happens and the timer keeps ticking. ifOpen(false) runs
                // first, so if unregistering throws the buttons are already reset, the proxy is
                // kept and the next tick tries again.
                if (remoteObject != null)
                {
                    ifOpen(false);
                    ChannelServices.UnregisterChannel(_chan);
                    remoteObject = null;
                    opentime.Stop();
                    Console.WriteLine("Close channel");
                }
            }
            catch (System.Exception cantOpenExc)
            {
                Console.WriteLine("Close: {0}", cantOpenExc.ToString());
            }
        }

        private void btnSendLoop_Click(object sender, EventArgs e)
        {
            try
            {
                Random rand = new Random();
                // Next(3, 7) gives 3 to 6 runs; each run catches its own errors, so one failed run
                // does not stop the rest.
                int loop = rand.Next(3, 7);
                for (int i = 0; i < loop; i++)
                {
                    this.btnSend_Click(sender,e);
                }
            }
            catch (System.Exception cantOpenExc)
            {
                Console.WriteLine("Close: {0}", cantOpenExc.ToString());
            }
        }
    }
    #endregion
}
