using System;
using System.Windows;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Timers;
using System.Diagnostics;
using System.ServiceProcess;
using System.ComponentModel;
using System.ServiceModel;
using Microsoft.Win32;
using ZenmeZa;

namespace NordeTra {
    public class TQATraceService:ServiceBase {
        
        /// <summary>
        /// Set only by the debug entry points; a normal service start leaves it false.
        /// </summary>
        bool debug;

        public static String LocalServiceName = "NS LabLink";
        System.Windows.Forms.Form MainForm;
        Thread th;
        public TQATraceService()
        {
            InitializeComponent();
            ServiceName = LocalServiceName;
            CanStop = true;
            CanPauseAndContinue = false;
            AutoLog = true;
            // The balloon is shown from the constructor, so it appears whenever the service object
            // is created, before OnStart.
            notifyIcon1.ShowBalloonTip(3000, "Service", "Service Started", System.Windows.Forms.ToolTipIcon.Info);

        }
        /// <summary>
        /// Runs the service inside a form process without the service control manager; OnStart gets
        /// null arguments.
        /// </summary>
        internal void DebugStart(System.Windows.Forms.Form mainform)
        {
            MainForm = mainform;
            debug = true;
            OnStart(null);
        }

        internal void DebugStop()
        {
            debug = true;
            // Disposing a ProcessThread only releases the managed wrapper; it does not stop the
            // thread.
            foreach (ProcessThread pt in Process.GetCurrentProcess().Threads)
            {
                if (pt == null) continue;
                Console.WriteLine("P:{0}", pt.Id);
                pt.Dispose();
            }
            th.Abort();
            foreach (Process p in Process.GetProcesses())
            {
                Console.WriteLine("P:{0}", p.ProcessName);
                // Kills every process with this name, the current one included, so code after this
                // call may never run.
                if ( p.ProcessName.Equals("NordeTra") )
                {
                    p.Kill();
                }
            }


        }
        protected override void OnStart(string[] args)
        {
            // These static fields must be set before the thread starts, because ThreadStart reads
            // them.
            ServiceObjClass._debug = debug;
            ServiceObjClass.MainForm = MainForm;
            Console.WriteLine("is MainWindow={0}",MainForm);
            th = new Thread(ServiceObjClass.ThreadStart);
            // The apartment must be set before Start; TrySetApartmentState returns false rather
            // than throwing once the thread is running.
            th.TrySetApartmentState(ApartmentState.STA);
            th.Start();
            base.OnStart(args);
        }

        public Config getConfig()
        {
            return ServiceObjClass.getConfig();
        }


        protected override void OnShutdown()
        {
            base.OnShutdown();
            // Exceptions from STOP are logged and swallowed so that shutdown still completes.
            try
            {
                ServiceObjClass.STOP();
            }
            catch (Exception e)
            {
                Logger.Default.Error(e);
            }
        }
        protected override void OnStop()
        {
            try
            {
                ServiceObjClass.STOP();
            }
            catch (Exception e)
            {
                Logger.Default.Error(e);
            }
        }

        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            switch (changeDescription.Reason)
            {
                case SessionChangeReason.SessionLock:
                    // A lock currently causes no action; every change is still passed to the base
                    // class.
                    break;
            }
            base.OnSessionChange(changeDescription);
        }
        protected override void OnCustomCommand(int command)
        {
            base.OnCustomCommand(command);
        }
  
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
         }
        
      
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            // 
            // BrabeNex
            // 
            this.ServiceName = "NS LabLink";

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
    }


}
