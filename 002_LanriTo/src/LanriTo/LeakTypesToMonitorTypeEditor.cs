using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace LanriTo
{
    /// <summary>
    /// Drop-down list with a check box per leak type; checking them all selects all leak types.
    /// </summary>
    public class LeakTypesToMonitorTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // A null value starts the list from the default selection.
            LeakTypesToMonitor leakTypesToMonitor = (LeakTypesToMonitor)value ?? Consts.DefaultLeakTypesToMonitor;
            IList<LeakType> allLeakTypes = LeakTypeExtensions.GetAllLeakTypes();

            CheckedListBox list = new CheckedListBox();
            list.CheckOnClick = true;
            foreach (LeakType leakType in allLeakTypes)
                list.Items.Add(LeakTypeExtensions.ToString(leakType), leakTypesToMonitor.AllLeakTypes || leakTypesToMonitor.LeakTypes.Contains(leakType));
            // Blocks until the drop-down closes.
            editorService.DropDownControl(list);

            List<LeakType> leakTypes = new List<LeakType>();
            foreach (int index in list.CheckedIndices)
                leakTypes.Add(allLeakTypes[index]);
            if (leakTypes.Count == allLeakTypes.Count)
                return new LeakTypesToMonitor { AllLeakTypes = true };
            return new LeakTypesToMonitor { LeakTypes = leakTypes };
        }
    }
}
