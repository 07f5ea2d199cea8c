using System;
using System.Windows.Forms;

namespace LanriTo.UI
{
	/// <summary>
	/// Tells that a function went to the known leaks list; "Don't show again" turns the
	/// ShowFunctionAddedToExceptionsDialog setting off.
	/// </summary>
	class FunctionAddedToExceptionsListDialog : Form
	{
		public FunctionAddedToExceptionsListDialog(DeleakerControlHost host)
		{
			Text = Resources.ProductName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(400, 110);

			Label label = new Label();
			label.SetBounds(12, 12, 376, 40);
			label.Text = "The function has been added to the known leaks (Exceptions settings, \"Functions to skip\"). " +
				"Leaks allocated through it are hidden while \"Hide Known Leaks\" is on.";
			CheckBox checkBoxDontShowAgain = new CheckBox();
			checkBoxDontShowAgain.SetBounds(12, 70, 200, 23);
			checkBoxDontShowAgain.Text = "Don't show this again";
			Button buttonOk = new Button();
			buttonOk.SetBounds(313, 70, 75, 23);
			buttonOk.Text = "OK";
			buttonOk.DialogResult = DialogResult.OK;
			AcceptButton = buttonOk;
			Controls.AddRange(new Control[] { label, checkBoxDontShowAgain, buttonOk });

			// The box is read on FormClosed, so the choice is saved however the dialog closes, by
			// OK or by the title bar.
			FormClosed += (sender, e) =>
			{
				// This only turns the setting off; leaving the box clear never turns it back on.
				if(checkBoxDontShowAgain.Checked)
					{ host.SetProperty("Settings", "ShowFunctionAddedToExceptionsDialog", false); }
			};
		}
	}
}
