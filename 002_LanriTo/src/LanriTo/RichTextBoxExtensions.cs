/*
 * Helps a RichTextBox serve as a log view: text is appended in a colour chosen from a log level
 * through LogLevelColor, and a Cut/Copy/Paste menu is attached when none exists.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LanriTo {
    using DeleakerSDK;
    public static class RichTextBoxExtensions {

        static void AppendText(RichTextBox RichTextBox, string text, Color color) {
            // Putting the caret at the end with an empty selection makes the colour apply only to
            // the appended text.
            RichTextBox.SelectionStart = RichTextBox.TextLength;
            RichTextBox.SelectionLength = 0;
            RichTextBox.SelectionColor = color;
            RichTextBox.AppendText(text);
            // Resetting the colour stops later text from taking on the level colour.
            RichTextBox.SelectionColor = RichTextBox.ForeColor;
        }

        public static void AppendText(this RichTextBox RichTextBox, string text, DeEnumLogLevel logLevel) {
            AppendText(RichTextBox, text, LogLevelColor.GetColor(RichTextBox.ForeColor, logLevel));
        }

        public static void AddStandardContextMenu(RichTextBox RichTextBox) {
            // An existing menu is kept, so repeat calls add nothing.
            if(RichTextBox.ContextMenuStrip == null) {
                var ctx = new ContextMenuStrip { ShowImageMargin = false };
                // Read-only boxes get only Copy, since Cut and Paste would change the text.
                if(RichTextBox.ReadOnly == false) {
                    var cut = new ToolStripMenuItem("Cut");
                    cut.Click += (sender, e) => { RichTextBox.Cut(); };
                    ctx.Items.Add(cut);
                }
                var copy = new ToolStripMenuItem("Copy");
                copy.Click += (sender, e) => { RichTextBox.Copy(); };
                ctx.Items.Add(copy);
                if(RichTextBox.ReadOnly == false) {
                    var paste = new ToolStripMenuItem("Paste");
                    paste.Click += (sender, e) => { RichTextBox.Paste(); };
                    ctx.Items.Add(paste);
                }
                RichTextBox.ContextMenuStrip = ctx;
            }
        }
    }
}
