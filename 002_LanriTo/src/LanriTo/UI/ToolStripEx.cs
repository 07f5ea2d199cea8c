using System.Windows.Forms;

namespace LanriTo.UI
{
    /// <summary>
    /// Behaves exactly as ToolStrip and overrides nothing.
    /// </summary>
    public class ToolStripEx : ToolStrip
    {
    }
}
