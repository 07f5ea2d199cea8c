/*
 * Builds a borderless, hidden form whose window handle is created in the constructor without ever
 * showing it.
 */
using System;
using System.Windows.Forms;

namespace Velnofen.DeleakerVSPackage
{
    public class FormToHandleSysColorChanged : Form
    {
        /// <summary>
        /// Win32 WS_VISIBLE window style bit.
        /// </summary>
        const int WS_VISIBLE = 0x10000000;

        private System.ComponentModel.IContainer components = null;

        public FormToHandleSysColorChanged()
        {
            // Reading Handle forces the native window to be created; CreateParams keeps it hidden.
            this.InitializeComponent();

            // Forcibly invoke creation of the Handle
            if (this.Handle != IntPtr.Zero)
            {
            }
        }

        /// <summary>
        /// Clears WS_VISIBLE from the base style, so creating the handle does not make the window
        /// visible.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams baseCreateParams = base.CreateParams;

                //
                // Make sure this window is not visible initially
                //
                baseCreateParams.Style &= (~WS_VISIBLE);

                return baseCreateParams;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormToHandleSysColorChanged
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(60, 53);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormToHandleSysColorChanged";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "FormToHandleSysColorChanged";
            this.ResumeLayout(false);

        }


    }
}
