/*
 * Supplies the same set of colors as the older provider, but from the __VSSYSCOLOREX3 palette.
 * Each method asks the shell through the base class GetColor at call time. List view, header and
 * tool strip text all come from the window text entry. Several hover, selected and checked
 * backgrounds share one mouse-over entry.
 */
using LanriTo;
using Microsoft.VisualStudio.Shell.Interop;
using System.Drawing;

namespace Velnofen.DeleakerVSPackage
{
	public class VS2010OrHigherThemeProvider : VSBaseThemeProvider, IThemeProvider
	{
		public VS2010OrHigherThemeProvider(IVsUIShell2 VSShell)
			: base(VSShell)
		{ }

		public Color GetListViewBackColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_WINDOW);
		}

		public Color GetListViewForeColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_WINDOWTEXT);
		}
		
		public Color GetListViewHeaderBorderColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_COMMANDBAR_MENU_SEPARATOR);
		}

		public Color GetListViewHeaderBackColor()
		{
			// The header background equals the list background, since both read VSCOLOR_WINDOW.
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_WINDOW);
		}

		public Color GetListViewHeaderTextColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_WINDOWTEXT);
		}

		public Color GetListViewHeaderSelectedBackColor()
		{
			// Selected header, hovered button and checked button backgrounds all read
			// COMMANDBAR_MOUSEOVER_BACKGROUND_BEGIN, so a change to that entry affects all three.
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_COMMANDBAR_MOUSEOVER_BACKGROUND_BEGIN);
		}

		public Color GetListViewHeaderSelectedTextColor()
		{
			return GetListViewHeaderTextColor();
		}

		public Color GetToolStripGradientBeginColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_TOOLWINDOW_CONTENTTAB_GRADIENTBEGIN);
		}

		public Color GetToolStripGradientEndColor()
		{
			// Begin and end come from the content-tab gradient, so unlike the older provider the
			// two ends can differ.
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_TOOLWINDOW_CONTENTTAB_GRADIENTEND);
		}

		public Color GetToolStripTextColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_WINDOWTEXT);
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
			// The button background matches the gradient's begin color, so an idle button blends
			// with the start of the strip.
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_TOOLWINDOW_CONTENTTAB_GRADIENTBEGIN);
		}

		public Color GetToolStripButtonHoverBackColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_COMMANDBAR_MOUSEOVER_BACKGROUND_BEGIN);
		}

		public Color GetToolStripButtonHoverBorderColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_DROPDOWN_MOUSEOVER_BORDER);
		}

		public Color GetToolStripButtonCheckedBackColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_COMMANDBAR_MOUSEOVER_BACKGROUND_BEGIN);
		}

		public Color GetLinkColor()
		{
			// Links take the start page's selected-link text color.
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_STARTPAGE_TEXT_CONTROL_LINK_SELECTED);
		}

		public Color GetSplitterBackColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_COMMANDBAR_TOOLBAR_SEPARATOR);
		}

		public Color GetInfoBackgroundColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_INFOBACKGROUND);
		}

		public Color GetInfoTextColor()
		{
			return GetColor(__VSSYSCOLOREX3.VSCOLOR_INFOTEXT);
		}
	}
}
