using System.Collections.Generic;
using System.Windows.Forms;

namespace LanriTo
{
    /// <summary>
    /// Applies the host's theme; labels added here keep their own text colour.
    /// </summary>
    public class ApplyTheme
    {
        private HashSet<ToolStripLabel> _controlsToForceUseNonDefaultTextColor = new HashSet<ToolStripLabel>();

        public void AddControlToForceUseNonDefaultTextColor(ToolStripLabel label)
        {
            _controlsToForceUseNonDefaultTextColor.Add(label);
        }

        public bool IsControlToForceUseNonDefaultTextColor(ToolStripLabel label)
        {
            return _controlsToForceUseNonDefaultTextColor.Contains(label);
        }
    }
}
