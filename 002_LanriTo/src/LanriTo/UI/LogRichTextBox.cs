/*
 * A read-only Courier New text box that keeps its newest text in view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanriTo.UI
{
    public class LogRichTextBox : RichTextBox
    {
        public LogRichTextBox()
        {
            InitializeComponent();
        }
        
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LogRichTextBox
            // 
            this.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ReadOnly = true;
            this.ResumeLayout(false);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Moving the caret to the end on each change lets ScrollToCaret show the last appended
            // line.
            this.SelectionStart = this.Text.Length;
            this.ScrollToCaret();
            base.OnTextChanged(e);
        }
    }
}
