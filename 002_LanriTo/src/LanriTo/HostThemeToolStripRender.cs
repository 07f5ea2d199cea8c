/*
 * Paints a ToolStrip in the colors supplied by an IThemeProvider: a vertical gradient background,
 * button backgrounds by state, and item text colors. Button background and text follow the same
 * precedence: hovered, then checked, then plain. Labels that are links get the theme's link color,
 * unless the ApplyTheme object marks the label as one that keeps its own colors.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriTo
{
    // http://blogs.msdn.com/b/vsx/archive/2012/12/06/how-to-be-theme-aware-when-embedding-visual-studio-controls-to-an-external-window.aspx
    public class HostThemeToolStripRender : ToolStripRenderer
    {
        /// <summary>
        /// Width of the hover border. The hover border color fills the whole item, and the hover
        /// background is inset by this much on every side, so a 24×22 button gets a 22×20 fill at
        /// (1,1).
        /// </summary>
        static int borderThickness = 1;
        private IThemeProvider _ThemeProvider;
        private ApplyTheme _applyTheme;

        public HostThemeToolStripRender(ApplyTheme applyTheme, IThemeProvider ThemeProvider)
        {
            _ThemeProvider = ThemeProvider;
            _applyTheme = applyTheme;
        }

        // render background

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            base.OnRenderToolStripBackground(e);
            
            // The gradient spans the whole client rectangle but only AffectedBounds is filled, so
            // a partial repaint matches the colors the full strip would have at that spot.
            using (LinearGradientBrush lb = new LinearGradientBrush(e.ToolStrip.ClientRectangle,
                _ThemeProvider.GetToolStripGradientBeginColor(),
                _ThemeProvider.GetToolStripGradientEndColor(),
                LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(lb, e.AffectedBounds);
            }
        }


        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            base.OnRenderButtonBackground(e);

            Graphics g = e.Graphics;
            ToolStripButton btn = e.Item as ToolStripButton;

            // Selected is tested first, so a hovered checked button shows hover colors, not
            // checked ones.
            if (btn.Selected)
            {
                // hover border
                using (Brush b = new SolidBrush(_ThemeProvider.GetToolStripButtonHoverBorderColor()))
                {
                    g.FillRectangle(b, new Rectangle(0, 0, e.Item.Width, e.Item.Height));
                }

                // hover background
                using (Brush b = new SolidBrush(_ThemeProvider.GetToolStripButtonHoverBackColor()))
                {
                    g.FillRectangle(b, new Rectangle(borderThickness, borderThickness, e.Item.Width - borderThickness * 2, e.Item.Height - borderThickness * 2));
                }
            }
            else if (btn.Checked)
            {
                // checked background
                using (Brush b = new SolidBrush(_ThemeProvider.GetToolStripButtonCheckedBackColor()))
                {
                    g.FillRectangle(b, new Rectangle(0, 0, e.Item.Width, e.Item.Height));
                }
            }
            else
            {
                // background
                using (Brush b = new SolidBrush(_ThemeProvider.GetToolStripButtonBackColor()))
                {
                    g.FillRectangle(b, new Rectangle(0, 0, e.Item.Width, e.Item.Height));
                }
            }
        }

        /// <summary>
        /// Starts from the theme's text color, which stays for items that are neither labels nor
        /// buttons and for labels that are not links.
        /// </summary>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // text color
            e.TextColor = _ThemeProvider.GetToolStripTextColor();

            ToolStripLabel label = e.Item as ToolStripLabel;
            if (label != null)
            {
                if (!_applyTheme.IsControlToForceUseNonDefaultTextColor(label))
                {
                    if (label.IsLink)
                    {
                        e.TextColor = _ThemeProvider.GetLinkColor();
                    }
                }
                else
                {
                    // Labels flagged by IsControlToForceUseNonDefaultTextColor keep their own
                    // LinkColor or ForeColor instead of theme colors.
                    if (label.IsLink)
                    {
                        e.TextColor = label.LinkColor;
                    }
                    else
                    {
                        e.TextColor = label.ForeColor;
                    }
                }
            }
            else
            {
                ToolStripButton btn = e.Item as ToolStripButton;
                if (btn != null)
                {
                    if (btn.Selected)
                    {
                        e.TextColor = _ThemeProvider.GetToolStripButtonSelectedTextColor();
                    }
                    else if (btn.Checked)
                    {
                        e.TextColor = _ThemeProvider.GetToolStripButtonCheckedTextColor();
                    }
                    else
                    {
                        e.TextColor = _ThemeProvider.GetToolStripTextColor();
                    }
                }
            }

            // Called last so the base renderer draws the text with the TextColor chosen above.
            base.OnRenderItemText(e);
        }
    }
}
