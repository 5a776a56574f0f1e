/*
 * Builds a fixed-size dialog with a red error box docked at the top and a main text box below it
 * that resizes with the form. OnDoTranslate fills both and saves the main box's text to log files.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenmeZa
{
    public class Form1 : Form
    {
        private IContainer components;
        public RichTextBox richTextBox1;
        public RichTextBox rtError;

        public Form1()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose(); 
            }
            base.Dispose( disposing );
        }

        #region Vitual Member

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.rtError = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                                | System.Windows.Forms.AnchorStyles.Left)
                                                                               | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox1.Location = new System.Drawing.Point(0, 76);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(501, 190);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // rtError
            // 
            this.rtError.Dock = System.Windows.Forms.DockStyle.Top;
            this.rtError.ForeColor = System.Drawing.Color.Red;
            this.rtError.Location = new System.Drawing.Point(0, 0);
            this.rtError.Name = "rtError";
            this.rtError.Size = new System.Drawing.Size(501, 71);
            this.rtError.TabIndex = 1;
            this.rtError.Text = "";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(501, 266);
            this.Controls.Add(this.rtError);
            this.Controls.Add(this.richTextBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.Text = "TextView";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
