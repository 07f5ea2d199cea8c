using System.Windows.Forms;

namespace DeleakerSLG
{
    /// <summary>
    /// Asked when debugging is stopped: Yes takes a snapshot of the leaks before the process ends.
    /// </summary>
    public class AskForCollectionLeaksOnTerminationDialog : AskDialog
    {
        public AskForCollectionLeaksOnTerminationDialog() : base("Collect leaks when debugging is stopped?", DialogResult.Yes, DialogResult.No)
        {
        }

        public bool DontAskMeAgain
        {
            get { return this.checkBoxDontAskMeAgain.Checked; }
        }
    }
}
