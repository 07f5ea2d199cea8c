/*
 * Shows log messages in three read-only text boxes stacked in one panel: one for all messages, one
 * for warnings and one for errors. A toolbar picks which box is visible. OnMessage appends each
 * message to the all box and, by level, to the warning or error box, and keeps per-box counts in
 * the button labels. The box last selected is the one Copy All and Save read. Clear empties every
 * box and count.
 */
using System;
using System.Windows.Forms;
using DeleakerSDK;

namespace LanriTo.UI
{
    public partial class LogControl : UserControl, IHostedByDeleakerControl
    {
        /// <summary>
        /// Running totals shown in the button labels; they grow with each message and go back to
        /// zero only in buttonClear_Click.
        /// </summary>
        private int _errorCount = 0;
        private int _warningCount = 0;
        private int _messageCount = 0;

        public LogControl()
        {
            InitializeComponent();

            this.buttonCopyAll.Image = Resources.LogCopyAllImage;
            this.buttonSave.Image = Resources.LogSaveImage;
            this.buttonAllMessages.Image = Resources.LogAllMessagesImage;
            this.buttonWarnings.Image = Resources.LogWarningsImage;
            this.buttonErrors.Image = Resources.LogErrorsImage;
            this.buttonClear.Image = Resources.LogClearImage;

            this._logLevelsButtons.Add(this.buttonAllMessages);
            this._logLevelsButtons.Add(this.buttonWarnings);
            this._logLevelsButtons.Add(this.buttonErrors);
            this._buttonRichTextBox[this.buttonAllMessages] = this.richTextBoxAllMessages;
            this._buttonRichTextBox[this.buttonWarnings] = this.richTextBoxWarnings;
            this._buttonRichTextBox[this.buttonErrors] = this.richTextBoxErrors;

            foreach (ToolStripButton button in this._logLevelsButtons)
            {
                button.Click += OnMessageTypeButtonClick;
                // Keeps the designer label as the base text, so UpdateButtonText adds a fresh
                // count suffix instead of stacking one onto the previous one.
                this._baseButtonText[button] = button.Text;
            }

            // Selecting All Messages here sets _currentLogRichTextBox; without this call it would
            // stay null and Copy All or Save would fail.
            this.buttonAllMessages.PerformClick();
        }

        public void Initialize(DeleakerControl deleakerControl)
        {
            // NOP
        }

        public void OnMessage(DeEnumLogLevel logLevel, string message)
        {
            this.SafeInvoke(() => {
                // Every message goes to the all box; only LL_ERROR and LL_WARNING are also copied
                // to their own box, so other levels appear in the all box alone. For example, an
                // error arriving after five messages, two of them errors, makes the labels read
                // All Messages (6) and Errors (3).
                string msg = message + "\r\n";
                _messageCount++;
                this.richTextBoxAllMessages.AppendText(msg, logLevel);
                UpdateButtonText(buttonAllMessages, _messageCount);
                if (DeEnumLogLevel.LL_ERROR == logLevel)
                {
                    _errorCount++;
                    this.richTextBoxErrors.AppendText(msg, logLevel);
                    UpdateButtonText(buttonErrors, _errorCount);
                }
                else if (DeEnumLogLevel.LL_WARNING == logLevel)
                {
                    _warningCount++;
                    this.richTextBoxWarnings.AppendText(msg, logLevel);
                    UpdateButtonText(buttonWarnings, _warningCount);
                }
            }, InvokeType.Synchronous);
        }

        private LogRichTextBox _currentLogRichTextBox;

        private void OnMessageTypeButtonClick(object sender, EventArgs e)
        {
            ToolStripButton senderButton = (ToolStripButton)sender;
            // The boxes share one panel and all fill it, so showing the clicked one and hiding the
            // rest acts as a tab switch.
            foreach (ToolStripButton button in _logLevelsButtons)
            {
                bool currentButton = button == senderButton;
                if (currentButton)
                {
                    this._currentLogRichTextBox = _buttonRichTextBox[button];
                }
                button.Checked = currentButton;
                _buttonRichTextBox[button].Visible = currentButton;
            }
        }

        /// <summary>
        /// A count of zero restores the plain label; otherwise the label becomes, for example,
        /// Warnings (4).
        /// </summary>
        private void UpdateButtonText(ToolStripButton button, int count)
        {
            if (0 == count)
            {
                button.Text = _baseButtonText[button];
                return;
            }
            button.Text = string.Format("{0} ({1})", _baseButtonText[button], count);
        }

        private void buttonCopyAll_Click(object sender, EventArgs e)
        {
            if (this._currentLogRichTextBox.Text.Length > 0)
            {
                // Clipboard.SetText rejects an empty string, hence the length check; RichTextBox
                // text holds bare \n line breaks, so they are widened to Environment.NewLine.
                Clipboard.SetText(this._currentLogRichTextBox.Text.Replace("\n", Environment.NewLine), TextDataFormat.UnicodeText);
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK ==  this.saveFileDialogLog.ShowDialog())
            {
                System.IO.File.WriteAllText(saveFileDialogLog.FileName, this._currentLogRichTextBox.Text.Replace("\n", Environment.NewLine), System.Text.Encoding.UTF8);
            }
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            this.richTextBoxAllMessages.Clear();
            this.richTextBoxWarnings.Clear();
            this.richTextBoxErrors.Clear();
            this._errorCount = 0;
            this._warningCount = 0;
            this._messageCount = 0;
            foreach (ToolStripButton button in this._logLevelsButtons)
            {
                UpdateButtonText(button, 0);
            }
            this.buttonAllMessages.PerformClick();
        }

    }
}
