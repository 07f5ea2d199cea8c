using System.Drawing;
using System.Windows.Forms;

namespace DeleakerSLG
{
    /// <summary>
    /// A question with its answer buttons and a "don't ask me again" box, for the Visual Studio
    /// package's prompts.
    /// </summary>
    public class AskDialog : Form
    {
        /// <summary>
        /// Public so the derived dialogs can read whether the box was ticked after the dialog
        /// closes.
        /// </summary>
        public CheckBox checkBoxDontAskMeAgain = new CheckBox();

        public AskDialog(string question, params DialogResult[] answers)
        {
            this.Text = "Deleaker";
            this.ClientSize = new Size(420, 150);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.MaximizeBox = false;

            Label labelQuestion = new Label();
            labelQuestion.Text = question;
            labelQuestion.Dock = DockStyle.Top;
            labelQuestion.Padding = new Padding(8);
            labelQuestion.Height = 48;

            this.checkBoxDontAskMeAgain.Text = "Don't ask me again";
            this.checkBoxDontAskMeAgain.Dock = DockStyle.Bottom;
            this.checkBoxDontAskMeAgain.Padding = new Padding(8, 0, 0, 0);

            FlowLayoutPanel panelButtons = new FlowLayoutPanel();
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.FlowDirection = FlowDirection.RightToLeft;
            panelButtons.Height = 36;
            // RightToLeft flow puts the first added button at the far right, so adding the answers
            // backwards shows them left to right in the order given, e.g. Yes then No.
            for (int i = answers.Length - 1; i >= 0; i--)
            {
                Button button = new Button();
                button.Text = answers[i].ToString();
                // On a modal form, clicking the button closes it with this result.
                button.DialogResult = answers[i];
                panelButtons.Controls.Add(button);
            }

            // Docking takes the last added control first, so the buttons sit at the very bottom,
            // the check box above them and the question at the top.
            this.Controls.Add(labelQuestion);
            this.Controls.Add(this.checkBoxDontAskMeAgain);
            this.Controls.Add(panelButtons);
        }
    }
}
