using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace NordeTra
{
    /// <summary>
    /// The settings window (-ui, -debug, -setup, -install): runs the service inside this process, shows the settings it
    /// loaded and saves them to config.xml. Closing the window ends the service.
    /// </summary>
    public class MainForm : Form
    {
        private TQATraceService service = new TQATraceService();
        private Config config;
        private TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
        private ListBox lbProviders = new ListBox { Dock = DockStyle.Bottom, Height = 80 };
        private Button btSave = new Button { Text = "Save", Dock = DockStyle.Bottom };
        private Dictionary<FieldInfo, TextBox> boxes = new Dictionary<FieldInfo, TextBox>();

        public MainForm()
        {
            Text = TQATraceService.LocalServiceName;
            Size = new Size(600, 600);
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(table);
            Controls.Add(lbProviders);
            Controls.Add(btSave);
            btSave.Click += new EventHandler(btSave_Click);
            Load += new EventHandler(MainForm_Load);
            FormClosed += new FormClosedEventHandler(MainForm_FormClosed);
        }

        void MainForm_Load(object sender, EventArgs e)
        {
            // The service starts inside this process before its config is read, and the form edits
            // the Config object the service returns.
            service.DebugStart(this);
            config = service.getConfig();
            // There is one row per public field of Config, in reflection order; properties get no
            // box. A null value shows as an empty box.
            foreach (FieldInfo fi in typeof(Config).GetFields())
            {
                TextBox tb = new TextBox { Text = Convert.ToString(fi.GetValue(config)), Dock = DockStyle.Fill };
                table.Controls.Add(new Label { Text = fi.Name, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(tb);
                boxes[fi] = tb;
            }
            foreach (LABProvider lp in config.LABProviders)
                lbProviders.Items.Add(string.Format("{0}: {1}, {2}", lp.Alias, lp.Name, lp.LabEqAddress));
        }

        void btSave_Click(object sender, EventArgs e)
        {
            // Every box is converted before any field is set, so one unparsable value leaves
            // config unchanged and nothing is saved.
            Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
            foreach (KeyValuePair<FieldInfo, TextBox> b in boxes)
            {
                try
                {
                    values[b.Key] = Convert.ChangeType(b.Value.Text, b.Key.FieldType);
                }
                catch (FormatException ex)
                {
                    MessageBox.Show(this, string.Format("{0}: {1}", b.Key.Name, ex.Message), Text);
                    return;
                }
            }
            foreach (KeyValuePair<FieldInfo, object> v in values)
                v.Key.SetValue(config, v.Value);
            config.Save();
        }

        void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the window stops the service that Load started.
            service.DebugStop();
        }
    }
}
