/*
 * Supplies colors for the list view, its header, the tool strip, links, the splitter and info
 * areas from the older __VSSYSCOLOREX palette. Each method asks the shell through the base class
 * GetColor, so values reflect the shell's colors at the time of the call. Some methods reuse
 * another method's result instead of querying the shell again.
 */
using LanriTo;
using Microsoft.VisualStudio.Shell.Interop;
using System.Drawing;

namespace Velnofen.DeleakerVSPackage
{
	public class VS2008OrLowerThemeProvider : VSBaseThemeProvider, IThemeProvider
	{
		public VS2008OrLowerThemeProvider(IVsUIShell2 VSShell) : base(VSShell) { }

		public Color GetListViewBackColor()
		{
			// The list background uses the light end of the panel gradient rather than a plain
			// window color.
			return GetColor(__VSSYSCOLOREX.VSCOLOR_PANEL_GRADIENTLIGHT);
		}

		public Color GetListViewForeColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_PANEL_TEXT);
		}
		
		public Color GetListViewHeaderBorderColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_FILETAB_SELECTEDBORDER);
		}

		public Color GetListViewHeaderBackColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_FILETAB_GRADIENTLIGHT);
		}

		public Color GetListViewHeaderTextColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_FILETAB_TEXT);
		}

		public Color GetListViewHeaderSelectedBackColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_FILETAB_SELECTEDBACKGROUND);
		}

		public Color GetListViewHeaderSelectedTextColor()
		{
			// Selected header text reuses the normal header text color, so only the background
			// differs for a selected header.
			return GetListViewHeaderTextColor();
		}

		public Color GetToolStripGradientBeginColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_TOOLBOX_BACKGROUND);
		}

		public Color GetToolStripGradientEndColor()
		{
			// Both gradient ends read the same toolbox background entry, so the begin and end
			// colors are always equal.
			return GetColor(__VSSYSCOLOREX.VSCOLOR_TOOLBOX_BACKGROUND);
		}
		
		public Color GetToolStripTextColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_COMMANDBAR_TEXT_ACTIVE);
		}

		public Color GetToolStripButtonSelectedTextColor()
		{
			return GetToolStripTextColor();
		}

		public Color GetToolStripButtonCheckedTextColor()
		{
			return GetToolStripTextColor();
		}

		public Color GetToolStripButtonBackColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_COMMANDBAR_GRADIENT_MIDDLE);
		}

		public Color GetToolStripButtonHoverBackColor()
		{
			// Hover background and checked background both return ACCENT_LIGHT. Only the hover
			// border, from ACCENT_DARK, sets a hovered button apart.
			return GetColor(__VSSYSCOLOREX.VSCOLOR_ACCENT_LIGHT);
		}

		public Color GetToolStripButtonHoverBorderColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_ACCENT_DARK);
		}

		public Color GetToolStripButtonCheckedBackColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_ACCENT_LIGHT);
		}

		public Color GetLinkColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_CONTROL_LINK_TEXT);
		}

		public Color GetSplitterBackColor()
		{
			// The splitter takes the tool window border color, so it matches window edges rather
			// than the tool strip.
			return GetColor(__VSSYSCOLOREX.VSCOLOR_TOOLWINDOW_BORDER);
		}

		public Color GetInfoBackgroundColor()
		{
			// Info areas use the screentip palette entries for both background and text.
			return GetColor(__VSSYSCOLOREX.VSCOLOR_SCREENTIP_BACKGROUND);
		}

		public Color GetInfoTextColor()
		{
			return GetColor(__VSSYSCOLOREX.VSCOLOR_SCREENTIP_TEXT);
		}
	}
}
