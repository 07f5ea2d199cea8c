/*
 * Shows a fixed-layout panel for symbol loading with a status label, a progress bar, two skip
 * buttons, a cancel button and a settings link. Its controls are public fields with no handlers
 * attached here, so the host sets their text and progress and wires their clicks directly.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LanriTo
{
    public class DownloadingSymbolsControl : UserControl
    {
        private IContainer components = null;
        public Button buttonStopLoadingSymbolsForAllModules;
        public Button buttonStopLoadingSymbols;
        public Button buttonCancel;
        public LinkLabel linkLabelSymbolSettings;
        public Label labelInfo;
        public ProgressBar progressBar;

        public DownloadingSymbolsControl()
        {
            InitializeComponent();
        }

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

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.labelInfo = new Label();
            this.progressBar = new ProgressBar();
            this.buttonStopLoadingSymbolsForAllModules = new Button();
            this.buttonStopLoadingSymbols = new Button();
            this.buttonCancel = new Button();
            this.linkLabelSymbolSettings = new LinkLabel();
            this.SuspendLayout();

            this.labelInfo.AutoEllipsis = true;
            this.labelInfo.Location = new Point(4, 4);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new Size(466, 37);
            this.labelInfo.TabIndex = 0;
            this.labelInfo.TextAlign = ContentAlignment.TopCenter;

            this.progressBar.Location = new Point(7, 59);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(463, 23);
            this.progressBar.TabIndex = 1;

            this.buttonStopLoadingSymbolsForAllModules.Location = new Point(120, 102);
            this.buttonStopLoadingSymbolsForAllModules.Name = "buttonStopLoadingSymbolsForAllModules";
            this.buttonStopLoadingSymbolsForAllModules.Size = new Size(107, 23);
            this.buttonStopLoadingSymbolsForAllModules.TabIndex = 9;
            this.buttonStopLoadingSymbolsForAllModules.Text = "Skip For All";
            this.buttonStopLoadingSymbolsForAllModules.UseVisualStyleBackColor = true;

            this.buttonStopLoadingSymbols.Location = new Point(7, 102);
            this.buttonStopLoadingSymbols.Name = "buttonStopLoadingSymbols";
            this.buttonStopLoadingSymbols.Size = new Size(107, 23);
            this.buttonStopLoadingSymbols.TabIndex = 8;
            this.buttonStopLoadingSymbols.Text = "Skip Loading";
            this.buttonStopLoadingSymbols.UseVisualStyleBackColor = true;

            this.buttonCancel.Anchor = AnchorStyles.None;
            this.buttonCancel.Location = new Point(395, 102);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 10;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;

            this.linkLabelSymbolSettings.AutoSize = true;
            this.linkLabelSymbolSettings.Location = new Point(233, 107);
            this.linkLabelSymbolSettings.Name = "linkLabelSymbolSettings";
            this.linkLabelSymbolSettings.Size = new Size(82, 13);
            this.linkLabelSymbolSettings.TabIndex = 11;
            this.linkLabelSymbolSettings.TabStop = true;
            this.linkLabelSymbolSettings.Text = "Symbol Settings";

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.linkLabelSymbolSettings);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonStopLoadingSymbolsForAllModules);
            this.Controls.Add(this.buttonStopLoadingSymbols);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelInfo);
            this.Name = "DownloadingSymbolsControl";
            this.Size = new Size(473, 138);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
