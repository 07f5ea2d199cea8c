/*
 * Runs a helper executable on a background worker and parses its standard output into an
 * XmlDocument, which Xml exposes. Loading the form starts the worker. The form refuses to close
 * until the worker completes, and then closes itself. Cancel kills the helper so its output ends
 * and the worker can finish. Xml stays null if starting the helper or parsing its output throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.IO;
using DeleakerSDK;

namespace LanriTo
{
    public class GetProcessListProgressForm : Form
    {
        private Process _Process;
        private XmlDocument _doc;
        private System.ComponentModel.IContainer components;
        private Button Cancel;
        private Label label1;
        private BackgroundWorker backgroundWorkerGetProcessList;
        /// <summary>
        /// Set only when the worker completes; until then FormClosing cancels every close request,
        /// including one from the user.
        /// </summary>
        private bool _AllowClose = false;

        public XmlDocument Xml 
        {
            get
            {
                return _doc;
            }
        }

        public GetProcessListProgressForm()
        {
            InitializeComponent();

        }

        private void GetProcessListProgressForm_Load(object sender, EventArgs e)
        {
            backgroundWorkerGetProcessList.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a thread-pool thread. It picks ProcessList64.exe or ProcessList32.exe from the
        /// SDK's directory by Windows bitness, starts it with no console window, and reads its
        /// redirected stdout as UTF-8 XML.
        /// </summary>
        private void backgroundWorkerGetProcessList_DoWork(object sender, DoWorkEventArgs e)
        {
            string ProgramFilesDir;
            Api.DeleakerSDK_GetDeleakerDir(out ProgramFilesDir);

            ProcessStartInfo si = new ProcessStartInfo();
            si.FileName = Path.Combine(ProgramFilesDir, Utils.Is64BitWindows() ? "ProcessList64.exe" : "ProcessList32.exe");

            si.UseShellExecute = false;
            si.CreateNoWindow = true;

            si.StandardOutputEncoding = System.Text.Encoding.UTF8;
            si.RedirectStandardOutput = true;


            try
            {
                _Process = Process.Start(si);
                XmlDocument doc = new XmlDocument();
                // Neither the document nor the reader has a resolver, so DTDs and external
                // entities referenced by the output are not fetched.
                doc.XmlResolver = null;

                XmlTextReader reader = new XmlTextReader(_Process.StandardOutput);
                reader.XmlResolver = null;
                doc.Load(reader);
                // Assigned only after a complete load, so a partial document is never exposed; any
                // exception leaves _doc null.
                _doc = doc;
            }
            catch (Exception)
            {
            }
        }

        private void GetProcessListProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !_AllowClose;
        }

        private void backgroundWorkerGetProcessList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _AllowClose = true;
            Close();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            if (_Process != null)
            {
                try
                {
                    _Process.Kill();
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Closing the helper's process also closes its redirected output.
                if (_Process != null)
                {
                    _Process.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.Cancel = new Button();
            this.label1 = new Label();
            this.backgroundWorkerGetProcessList = new BackgroundWorker();
            this.SuspendLayout();

            this.Cancel.Location = new System.Drawing.Point(52, 44);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 0;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);

            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(57, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Please wait...";

            this.backgroundWorkerGetProcessList.DoWork += new DoWorkEventHandler(this.backgroundWorkerGetProcessList_DoWork);
            this.backgroundWorkerGetProcessList.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorkerGetProcessList_RunWorkerCompleted);
            
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.ClientSize = new System.Drawing.Size(175, 79);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "GetProcessListProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Getting List of Processes";
            this.Load += new System.EventHandler(GetProcessListProgressForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GetProcessListProgressForm_FormClosing);

            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
