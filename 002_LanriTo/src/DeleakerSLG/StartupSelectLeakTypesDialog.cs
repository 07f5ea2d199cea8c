using System;
using System.Linq;
using System.Windows.Forms;
using LanriTo;

namespace DeleakerSLG
{
    /// <summary>
    /// Asked when debugging starts in sampling mode: the allocation types to monitor. The first
    /// item stands for all of them.
    /// </summary>
    public class StartupSelectLeakTypesDialog : AskDialog
    {
        /// <summary>
        /// Item 0 is the "All" string; the rest are LeakType values in enum order.
        /// </summary>
        private CheckedListBox listLeakTypes = new CheckedListBox();

        public StartupSelectLeakTypesDialog(LeakTypesToMonitor leakTypesToMonitor) : base("Allocation types to monitor:", DialogResult.OK, DialogResult.Cancel)
        {
            // Makes room for the list between the question and the buttons.
            this.Height += 160;
            this.listLeakTypes.CheckOnClick = true;
            this.listLeakTypes.Dock = DockStyle.Fill;
            this.listLeakTypes.Items.Add("All", leakTypesToMonitor.AllLeakTypes);
            foreach (LeakType leakType in Enum.GetValues(typeof(LeakType)))
                this.listLeakTypes.Items.Add(leakType, leakTypesToMonitor.LeakTypes.Contains(leakType));
            this.Controls.Add(this.listLeakTypes);
            // A Fill control docks last only when it is in front, so it takes the space left by
            // the other controls instead of lying under them.
            this.listLeakTypes.BringToFront();
        }

        public LeakTypesToMonitor LeakTypesToMonitor
        {
            get
            {
                // The "All" string is not a LeakType, so OfType drops it; with nothing ticked,
                // LeakTypes is empty.
                return new LeakTypesToMonitor
                {
                    AllLeakTypes = this.listLeakTypes.GetItemChecked(0),
                    LeakTypes = this.listLeakTypes.CheckedItems.OfType<LeakType>().ToArray()
                };
            }
        }
    }
}
