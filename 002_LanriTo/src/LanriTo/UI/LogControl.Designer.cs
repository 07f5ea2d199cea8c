using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LanriTo.UI
{
    partial class LogControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
            System.Windows.Forms.Panel panel;
            this.menu = new System.Windows.Forms.ToolStrip();
            this.buttonAllMessages = new System.Windows.Forms.ToolStripButton();
            this.buttonWarnings = new System.Windows.Forms.ToolStripButton();
            this.buttonErrors = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonCopyAll = new System.Windows.Forms.ToolStripButton();
            this.buttonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonClear = new System.Windows.Forms.ToolStripButton();
            this.richTextBoxErrors = new LogRichTextBox();
            this.richTextBoxWarnings = new LogRichTextBox();
            this.richTextBoxAllMessages = new LogRichTextBox();
            this.saveFileDialogLog = new System.Windows.Forms.SaveFileDialog();
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            panel = new System.Windows.Forms.Panel();
            tableLayoutPanel.SuspendLayout();
            this.menu.SuspendLayout();
            panel.SuspendLayout();
            this.SuspendLayout();

            // tableLayoutPanel
            // 
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.Controls.Add(this.menu, 0, 0);
            tableLayoutPanel.Controls.Add(panel, 0, 1);
            tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel1";
            tableLayoutPanel.RowCount = 2;
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel.Size = new System.Drawing.Size(762, 418);
            tableLayoutPanel.TabIndex = 0;
            // 
            // menu
            // 
            this.menu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonAllMessages,
            this.buttonWarnings,
            this.buttonErrors,
            this.toolStripSeparator1,
            this.buttonCopyAll,
            this.buttonSave,
            this.toolStripSeparator2,
            this.buttonClear});
            this.menu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.menu.Location = new System.Drawing.Point(0, 0);
            this.menu.Name = "menu";
            this.menu.Size = new System.Drawing.Size(762, 23);
            this.menu.TabIndex = 1;
            this.menu.Text = "toolStrip1";
            // 
            // buttonAllMessages
            // 
            this.buttonAllMessages.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonAllMessages.Name = "buttonAllMessages";
            this.buttonAllMessages.Size = new System.Drawing.Size(95, 20);
            this.buttonAllMessages.Text = "All Messages";
            this.buttonAllMessages.Click += new System.EventHandler(this.OnMessageTypeButtonClick);
            // 
            // buttonWarnings
            // 
            this.buttonWarnings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonWarnings.Name = "buttonWarnings";
            this.buttonWarnings.Size = new System.Drawing.Size(77, 20);
            this.buttonWarnings.Text = "Warnings";
            this.buttonWarnings.Click += new System.EventHandler(this.OnMessageTypeButtonClick);
            // 
            // buttonErrors
            // 
            this.buttonErrors.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonErrors.Name = "buttonErrors";
            this.buttonErrors.Size = new System.Drawing.Size(57, 20);
            this.buttonErrors.Text = "Errors";
            this.buttonErrors.Click += new System.EventHandler(this.OnMessageTypeButtonClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // buttonCopyAll
            // 
            this.buttonCopyAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonCopyAll.Name = "buttonCopyAll";
            this.buttonCopyAll.Size = new System.Drawing.Size(72, 20);
            this.buttonCopyAll.Text = "Copy All";
            this.buttonCopyAll.Click += new System.EventHandler(this.buttonCopyAll_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(60, 20);
            this.buttonSave.Text = "Save...";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // buttonClear
            // 
            this.buttonClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(54, 20);
            this.buttonClear.Text = "Clear";
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // panel
            //             
            panel.Controls.Add(this.richTextBoxErrors);
            panel.Controls.Add(this.richTextBoxWarnings);
            panel.Controls.Add(this.richTextBoxAllMessages);
            panel.Dock = System.Windows.Forms.DockStyle.Fill;
            panel.Location = new System.Drawing.Point(0, 23);
            panel.Margin = new System.Windows.Forms.Padding(0);
            panel.Name = "panel1";
            panel.Size = new System.Drawing.Size(762, 395);
            panel.TabIndex = 2;
            // 
            // richTextBoxErrors
            // 
            this.richTextBoxErrors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxErrors.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.richTextBoxErrors.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxErrors.Name = "richTextBoxErrors";
            this.richTextBoxErrors.ReadOnly = true;
            this.richTextBoxErrors.Size = new System.Drawing.Size(762, 395);
            this.richTextBoxErrors.TabIndex = 2;
            // 
            // richTextBoxWarnings
            // 
            this.richTextBoxWarnings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxWarnings.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.richTextBoxWarnings.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxWarnings.Name = "richTextBoxWarnings";
            this.richTextBoxWarnings.ReadOnly = true;
            this.richTextBoxWarnings.Size = new System.Drawing.Size(762, 395);
            this.richTextBoxWarnings.TabIndex = 1;
            // 
            // richTextBoxAllMessages
            // 
            this.richTextBoxAllMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxAllMessages.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.richTextBoxAllMessages.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxAllMessages.Name = "richTextBoxAllMessages";
            this.richTextBoxAllMessages.ReadOnly = true;
            this.richTextBoxAllMessages.Size = new System.Drawing.Size(762, 395);
            this.richTextBoxAllMessages.TabIndex = 0;
            // 
            // LogControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(tableLayoutPanel);
            this.Name = "LogControl";
            this.Size = new System.Drawing.Size(762, 418);
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            this.menu.ResumeLayout(false);
            this.menu.PerformLayout();
            panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ToolStrip menu;
        private System.Windows.Forms.ToolStripButton buttonAllMessages;
        private LogRichTextBox richTextBoxErrors;
        private LogRichTextBox richTextBoxWarnings;
        private LogRichTextBox richTextBoxAllMessages;
        private System.Windows.Forms.ToolStripButton buttonWarnings;
        private System.Windows.Forms.ToolStripButton buttonErrors;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton buttonCopyAll;
        private System.Windows.Forms.ToolStripButton buttonSave;
        private System.Windows.Forms.SaveFileDialog saveFileDialogLog;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton buttonClear;

        private List<ToolStripButton> _logLevelsButtons = new List<ToolStripButton>();
        private Dictionary<ToolStripButton, string> _baseButtonText = new Dictionary<ToolStripButton, string>();
        private Dictionary<ToolStripButton, LogRichTextBox> _buttonRichTextBox = new Dictionary<ToolStripButton, LogRichTextBox>();
    }
}
