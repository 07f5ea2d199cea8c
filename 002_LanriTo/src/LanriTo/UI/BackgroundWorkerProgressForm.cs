using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LanriTo.UI
{
	/// <summary>
	/// Runs a background worker while showing its progress; Cancel asks the worker to stop. The
	/// form closes when the worker ends.
	/// </summary>
	class BackgroundWorkerProgressForm : Form
	{
		private BackgroundWorker _worker;
		private object _argument;
		private ProgressBar _progressBar = new ProgressBar();
		private Button _buttonCancel = new Button();

		public BackgroundWorkerProgressForm(string caption, BackgroundWorker worker)
			: this(caption, worker, null)
		{
		}

		public BackgroundWorkerProgressForm(string caption, BackgroundWorker worker, object argument)
		{
			_worker = worker;
			_argument = argument;

			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(360, 80);

			_progressBar.SetBounds(12, 12, 336, 23);
			_buttonCancel.SetBounds(273, 45, 75, 23);
			_buttonCancel.Text = "Cancel";
			// CancelAsync only asks the worker to stop and throws unless
			// WorkerSupportsCancellation is set. The form stays open until RunWorkerCompleted.
			_buttonCancel.Click += (sender, e) => _worker.CancelAsync();
			Controls.Add(_progressBar);
			Controls.Add(_buttonCancel);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The handlers are attached and the worker started on load rather than in the
			// constructor, so a form that is never shown never starts the worker.
			_worker.ProgressChanged += Worker_ProgressChanged;
			_worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
			_worker.RunWorkerAsync(_argument);
		}

		private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// The bar keeps its default range of 0 to 100, so a percentage outside that range
			// throws.
			_progressBar.Value = e.ProgressPercentage;
		}

		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The handlers are detached so the same worker can later run under another form
			// without calling back into this one.
			_worker.ProgressChanged -= Worker_ProgressChanged;
			_worker.RunWorkerCompleted -= Worker_RunWorkerCompleted;
			if(e.Error != null)
				{ MessageBox.Show(this, e.Error.Message, Text); }
			// Setting DialogResult closes the modal form. IsBusy is already false here, so
			// OnFormClosing lets it close.
			DialogResult = e.Cancelled || e.Error != null ? DialogResult.Cancel : DialogResult.OK;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The form stays until the worker has ended.
			if(_worker.IsBusy)
			{
				_worker.CancelAsync();
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}
	}
}
