using System.Drawing;
using System.Windows.Forms;

namespace LanriTo.UI
{
    /// <summary>
    /// Shows how the symbols of a module were searched for and loaded.
    /// </summary>
    public class SymbolLoadInformationForm : Form
    {
        private TextBox textBoxInformation = new TextBox();
        private Button buttonClose = new Button();

        public SymbolLoadInformationForm(DeleakerControlHost host, string symbolLoadInformation)
        {
            this.Text = "Symbol Load Information";
            this.ClientSize = new Size(560, 320);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;

            this.textBoxInformation.Multiline = true;
            this.textBoxInformation.ReadOnly = true;
            this.textBoxInformation.ScrollBars = ScrollBars.Both;
            this.textBoxInformation.WordWrap = false;
            this.textBoxInformation.Dock = DockStyle.Fill;
            // Lines may come with a bare "\n", which a TextBox does not break on.
            this.textBoxInformation.Text = (symbolLoadInformation ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");

            this.buttonClose.Text = "Close";
            this.buttonClose.DialogResult = DialogResult.OK;
            this.buttonClose.Dock = DockStyle.Bottom;

            this.Controls.Add(this.textBoxInformation);
            this.Controls.Add(this.buttonClose);
            this.AcceptButton = this.buttonClose;
            this.CancelButton = this.buttonClose;
        }
    }
}
