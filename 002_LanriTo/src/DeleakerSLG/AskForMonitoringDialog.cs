using System.Windows.Forms;

namespace DeleakerSLG
{
    /// <summary>
    /// Asked when debugging starts: Yes monitors leaks in the session.
    /// </summary>
    public class AskForMonitoringDialog : AskDialog
    {
        public AskForMonitoringDialog() : base("Monitor memory and resource leaks in this debugging session?", DialogResult.Yes, DialogResult.No)
        {
        }
    }
}
