using System;
using System.Drawing;

namespace LanriTo
{
    /// <summary>
    /// The host's colours; ThemeChanged is raised when the host switches its theme.
    /// </summary>
    public interface IThemeProvider
    {
        /// <summary>
        /// The getters keep no state of their own here. A control that cached a colour has to read
        /// it again when this event is raised.
        /// </summary>
        event EventHandler ThemeChanged;

        Color GetInfoBackgroundColor();
        Color GetInfoTextColor();
        Color GetLinkColor();
        Color GetListViewBackColor();
        Color GetListViewForeColor();
        Color GetListViewHeaderBackColor();
        Color GetListViewHeaderBorderColor();
        Color GetListViewHeaderSelectedBackColor();
        Color GetListViewHeaderTextColor();
        Color GetListViewHeaderSelectedTextColor();
        Color GetSplitterBackColor();
        Color GetToolStripButtonBackColor();
        Color GetToolStripButtonCheckedBackColor();
        Color GetToolStripButtonHoverBackColor();
        Color GetToolStripButtonHoverBorderColor();
        Color GetToolStripGradientBeginColor();
        Color GetToolStripGradientEndColor();
        Color GetToolStripTextColor();
        Color GetToolStripButtonSelectedTextColor();
        Color GetToolStripButtonCheckedTextColor();
    }
}
