/*
 * Designer-built form, kept off the taskbar, that hosts the IDEXX ActiveX control; Idexxv2Class
 * creates it and drives axIDEXXClient1 directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NSIdexxClass
{
    public class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Public so Idexxv2Class can hook its events and send through it; created in
        /// InitializeComponent.
        /// </summary>
        public AxIDEXXClientLib.AxIDEXXClient axIDEXXClient1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private static MainForm instance = null;

        /// <summary>
        /// Stand-alone start: unlike Idexxv2Class.StartClient, it registers for a new ID on every
        /// call, starts the client under a fixed name and keeps the form in the static instance
        /// field.
        /// </summary>
        public static void ThreadStart()
        {
            instance = new MainForm();
            instance.axIDEXXClient1.MessageReceived += new AxIDEXXClientLib._DIDEXXClientEvents_MessageReceivedEventHandler(axIDEXXClient1_MessageReceived);
            string ID = instance.axIDEXXClient1.Register();
            Console.WriteLine("ID:{0}", ID);
            instance.axIDEXXClient1.Start(ID, "Name");
            Console.WriteLine("Er startet");
        }

        static void axIDEXXClient1_MessageReceived(object sender, AxIDEXXClientLib._DIDEXXClientEvents_MessageReceivedEvent e)
        {
        }

        /// <summary>
        /// InitializeComponent must run first, since axIDEXXClient1 is only created there.
        /// </summary>
        public MainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        private void MainForm_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only during managed disposal; base disposal
            // always runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.axIDEXXClient1 = new AxIDEXXClientLib.AxIDEXXClient();
            ((System.ComponentModel.ISupportInitialize)(this.axIDEXXClient1)).BeginInit();
            this.SuspendLayout();
            // 
            // axIDEXXClient1
            // 
            this.axIDEXXClient1.Enabled = true;
            this.axIDEXXClient1.Location = new System.Drawing.Point(45, 219);
            this.axIDEXXClient1.Name = "axIDEXXClient1";
            this.axIDEXXClient1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axIDEXXClient1.OcxState")));
            this.axIDEXXClient1.Size = new System.Drawing.Size(28, 26);
            this.axIDEXXClient1.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.axIDEXXClient1);
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.Text = "MainForm";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axIDEXXClient1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
