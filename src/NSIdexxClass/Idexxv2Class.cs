/*
 * Drives an ActiveX IDEXX client hosted on MainForm. Start creates the form, and StartClient hooks
 * the client's events, registers for an ID when none is set, starts the client and polls every 3
 * seconds for an application entry whose ID is stored in IVLSID. sendData builds an XML message
 * from a DataSet, sends it at once and records it in _sendList. resendTimer_Elapsed then resends
 * at most one unfinished record per tick. The static ThreadStart keeps one instance in a static
 * field.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Timers;
using System.Runtime.InteropServices;
using System.Management;
using NSIdexxExchange;

namespace NSIdexxClass
{
    public class Idexxv2Class
    {
        /// <summary>
        /// Empty until set; an empty value makes StartClient register for a new one.
        /// </summary>
        System.Guid _id;

        /// <summary>
        /// Target ID written into sent records; overwritten by each connect check.
        /// </summary>
        public string IVLSID;
        public string Name;

        private static Idexxv2Class instance = null;

        private System.Timers.Timer resendTimer;

        private System.Timers.Timer connectTimer;

        

        /// <summary>
        /// sendData appends to this list and nothing in this class removes entries;
        /// resendTimer_Elapsed picks from it by each record's state.
        /// </summary>
        private List< NSIdexxExchange.IdexxV2 > _sendList ;

        public bool EnabledLog;
        public String LogPath;

        private Form f ;
        private MainForm mf;

        [STAThread]
        public static void ThreadStart()
        {
            instance = new Idexxv2Class();
            instance.Start();
        }

        public string ID {
            get
            {
                return _id.ToString();
            }
            // new Guid(value) throws FormatException for a string that is not a GUID.
            set { _id = new System.Guid(value); }
        }

        
        

        public Idexxv2Class()
        {
            _id = System.Guid.Empty;
            IVLSID = Guid.Empty.ToString();
            Name = "NS PIMS";

            resendTimer = new System.Timers.Timer();
            connectTimer = new System.Timers.Timer();

            _sendList = new List< NSIdexxExchange.IdexxV2>();
            EnabledLog = false;
            LogPath = String.Empty;
            f = new Form();
        }

        public void Start()
        {
            mf = new MainForm();

            StartClient(mf.axIDEXXClient1);
            Console.WriteLine("IdexxClient");
        }

        public void StartClient(AxIDEXXClientLib.AxIDEXXClient axIDEXXClient1)
        {
            
            axIDEXXClient1.MessageReceived += new AxIDEXXClientLib._DIDEXXClientEvents_MessageReceivedEventHandler(axIDEXXClient1_MessageReceived);
            axIDEXXClient1.FileReceived += new AxIDEXXClientLib._DIDEXXClientEvents_FileReceivedEventHandler(axIDEXXClient1_FileReceived);
            axIDEXXClient1.ErrorOccured += new AxIDEXXClientLib._DIDEXXClientEvents_ErrorOccuredEventHandler(axIDEXXClient1_ErrorOccured);
            // Registration happens only while ID is still the empty GUID, so an ID set beforehand
            // is reused.
            if ( ID.Equals( System.Guid.Empty.ToString()))
            {
                ID = axIDEXXClient1.Register();
            }

            axIDEXXClient1.Start(ID, Name);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the connect check
            // runs off the UI thread.
            connectTimer.Interval = 3000;
            connectTimer.Elapsed += new ElapsedEventHandler(connectTimer_Elapsed);
            connectTimer.Start();

            // The resend timer gets its interval and handler here; Start is not called on it in
            // this method.
            resendTimer.Interval = 3000;
            resendTimer.Elapsed += new ElapsedEventHandler(resendTimer_Elapsed);
        }

        public void Stop()
        {
            resendTimer.Stop();
            connectTimer.Stop();
            // Requires Start to have run, since mf is created there.
            mf.axIDEXXClient1.Unregister(ID);
        }

        void connectTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Console.WriteLine(@"check connect");
            Array list = (Array) mf.axIDEXXClient1.GetApplications();

             try
             {
                 if (1 <= list.Length)
                 {
                     /* due to idexx mass up , pims is placed in idx 1 */
                     Object app = list.GetValue(1);
                     // The entries are late-bound, so their properties are read by name through
                     // reflection. These locals hide the ID and Name members; only IVLSID is
                     // stored on the instance.
                     string ID = (string)app.GetType().InvokeMember("ID", BindingFlags.GetProperty, null, app, null);
                     string Name = (string)app.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, app, null);
                     string Address = (string)app.GetType().InvokeMember("Address", BindingFlags.GetProperty, null, app, null);
                     int Version = (int)app.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, app, null);

                     IVLSID = ID;

                     // Polling stops once a non-empty ID is seen; an empty one is still stored and
                     // the timer keeps running.
                     if (ID.Length > 0)
                     {
                         System.Timers.Timer t = (System.Timers.Timer)sender;
                         t.Stop();
                     }
                     Console.WriteLine(@"ID: " + ID);
                     Console.WriteLine(@"Name: " + Name);
                     Console.WriteLine(@"Address: " + Address);
                     Console.WriteLine(@"Version: " + Version);
                 }
             }
             catch (Exception ex)
             {
                 Console.WriteLine("Error: {0}", ex.Message);
             }
             Console.WriteLine(@"check connect end ");

        }

        void resendTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            /* special case: only one at a time */
            bool found = false;
            // Iterates over a copy, so sendData may add to the list during the loop.
            foreach(NSIdexxExchange.IdexxV2 request in _sendList.ToArray())
            {
                // Example: sendData starts CurrentResend at 1 and MaxResend is 6, so a record that
                // stays unsuccessful, error-free and active is resent at counts 1 to 5, six sends
                // in all; the post-increment logs the count before raising it.
                if (request.CurrentResend < request.MaxResend && (request.Success == false) && (request.ErrorId == 0) && request.Deleted == DeleteState.Active && !found)
                {
                    found = true;
                    Console.WriteLine(@"resend: {0}, {1}, {2}", DateTime.Now.ToLongTimeString(), request.MessageId, request.CurrentResend++);
                    mf.axIDEXXClient1.SendData(request.XML);
                }
            }

        }                       

        void axIDEXXClient1_ErrorOccured(object sender, AxIDEXXClientLib._DIDEXXClientEvents_ErrorOccuredEvent e)
        {
        }

        void axIDEXXClient1_FileReceived(object sender, AxIDEXXClientLib._DIDEXXClientEvents_FileReceivedEvent e)
        {
        }

        void axIDEXXClient1_MessageReceived(object sender, AxIDEXXClientLib._DIDEXXClientEvents_MessageReceivedEvent e)
        {
        }

        private void sendData(XmlDocument xmldoc, DataSet dsIdexx, string messageId, string messageType)
        {
            // An empty requisition number makes the other overload use a new GUID instead.
            sendData(xmldoc, dsIdexx, messageId, messageType, String.Empty);
        }
        private void sendData(XmlDocument xmldoc, DataSet dsIdexx, string messageId, string messageType, string requisitionNo)
        {

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<?xml version='1.0' encoding='UTF-8'?>".Replace("\'" ,"\""));
            // xmldoc must carry a document type declaration, because DocumentType is read without
            // a null check.
            sb.AppendLine(xmldoc.DocumentType.OuterXml);
            sb.Append(dsIdexx.GetXml());


            NSIdexxExchange.IdexxV2 r = new NSIdexxExchange.IdexxV2();
            // Counts this first send, which limits the later resends.
            r.CurrentResend = 1;
            r.XML = sb.ToString();
            r.FromId = ID;
            r.ToId = IVLSID;
            // long.Parse throws on a non-numeric messageId before anything is sent.
            r.MessageId = long.Parse(messageId);
            r.RequisitionNumber = (requisitionNo.Length == 0) ? System.Guid.NewGuid().ToString() : requisitionNo;
            

            // The message goes out immediately; the record joins _sendList only afterwards.
            mf.axIDEXXClient1.SendData(sb.ToString());

            // LogPath is joined by plain concatenation, so it needs a trailing separator. Any
            // logging error is ignored, so the record is still queued.
            if (EnabledLog)
            {
                try
                {
                    Console.Write(sb.ToString());
                    if (!Directory.Exists(LogPath)) Directory.CreateDirectory(LogPath);
                    using (StreamWriter sw = new StreamWriter(LogPath + "dump_" + Guid.NewGuid().ToString() + ".txt"))
                    {
                        sw.Write(sb.ToString());
                        sw.Close();
                    }
                }
                catch (Exception e2)
                {

                }
            }

            r.SentTime = DateTime.Now;

            _sendList.Add(r);
        }


    }
}
