using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LanriTo
{
    /// <summary>
    /// Applies the host's theme to a control tree and again whenever the theme changes; labels
    /// added here keep their own text colour.
    /// </summary>
    public class ApplyTheme
    {
        /// <summary>
        /// A set, so adding a label twice keeps one entry; the renderer is given this instance to
        /// ask about them.
        /// </summary>
        private HashSet<ToolStripLabel> _controlsToForceUseNonDefaultTextColor = new HashSet<ToolStripLabel>();
        private Control _root;
        private IThemeProvider _themeProvider;
        private HostThemeToolStripRender _toolStripRender;

        public ApplyTheme(Control root, IThemeProvider themeProvider)
        {
            _root = root;
            _themeProvider = themeProvider;
            _toolStripRender = new HostThemeToolStripRender(this, themeProvider);
            // The theme may change on any thread; the walk is posted to the root's thread and the
            // raiser does not wait for it.
            _themeProvider.ThemeChanged += (sender, e) => _root.SafeInvoke(Apply, InvokeType.Asynchronous);
        }

        public void Apply()
        {
            Apply(_root);
        }

        /// <summary>
        /// Tool strips read the colours while they paint, so they only need repainting.
        /// </summary>
        private void Apply(Control control)
        {
            // Only the first matching type is styled, but the children of every control are still
            // visited.
            if (control is ListView)
            {
                control.BackColor = _themeProvider.GetListViewBackColor();
                control.ForeColor = _themeProvider.GetListViewForeColor();
            }
            else if (control is ToolStrip)
            {
                ((ToolStrip)control).Renderer = _toolStripRender;
                control.Invalidate();
            }
            else if (control is SplitContainer)
                control.BackColor = _themeProvider.GetSplitterBackColor();
            else if (control is Label)
            {
                control.BackColor = _themeProvider.GetInfoBackgroundColor();
                control.ForeColor = _themeProvider.GetInfoTextColor();
            }
            // Recursion reaches nested controls too, including tab pages and split container
            // panels.
            foreach (Control child in control.Controls)
                Apply(child);
        }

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
