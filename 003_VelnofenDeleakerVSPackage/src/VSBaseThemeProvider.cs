/*
 * Reads Visual Studio shell colors and reports theme changes. The constructor creates a
 * FormToHandleSysColorChanged and subscribes to its SystemColorsChanged and Disposed events. Each
 * system color change raises ThemeChanged, and disposing that form removes both handlers. GetColor
 * converts a palette entry to an int, asks IVsUIShell2.GetVSSysColorEx for it, and turns the
 * returned value into a Color.
 */
using System;
using Microsoft.VisualStudio.Shell.Interop;
using System.Drawing;
using System.Windows.Forms;

namespace Velnofen.DeleakerVSPackage
{
	public class VSBaseThemeProvider
	{
		IVsUIShell2 _VSShell;
		FormToHandleSysColorChanged _FormToHandleSysColorChanged;

		public VSBaseThemeProvider(IVsUIShell2 VSShell)
		{
			_VSShell = VSShell;

			_FormToHandleSysColorChanged = new FormToHandleSysColorChanged();
			SubscribeToEvents();
		}

		#region Theme changed
		void SubscribeToEvents()
		{
			_FormToHandleSysColorChanged.Disposed += new EventHandler(_FormToHandleSysColorChanged_Disposed);
			_FormToHandleSysColorChanged.SystemColorsChanged += new EventHandler(_FormToHandleSysColorChanged_SystemColorsChanged);
		}

		void UnsubscribeFromEvents()
		{
			_FormToHandleSysColorChanged.Disposed -= _FormToHandleSysColorChanged_Disposed;
			_FormToHandleSysColorChanged.SystemColorsChanged -= _FormToHandleSysColorChanged_SystemColorsChanged;

		}

		void _FormToHandleSysColorChanged_Disposed(object sender, EventArgs e)
		{
			UnsubscribeFromEvents();
		}

		void _FormToHandleSysColorChanged_SystemColorsChanged(object sender, EventArgs e)
		{
			// If nothing is subscribed, the color change notification is dropped.
			if (ThemeChanged != null)
				ThemeChanged(this, new EventArgs());
		}

		public event EventHandler ThemeChanged;

		#endregion

		/// <summary>
		/// The static overloads take the shell explicitly, so callers without a provider instance
		/// can read a color. The protected overloads use the stored _VSShell.
		/// </summary>
		public static Color GetColor(IVsUIShell2 vsShell, int color)
		{
			uint colorResult;
			vsShell.GetVSSysColorEx(color, out colorResult);
			// The shell returns a Win32 COLORREF with red in the low byte, so FromWin32 is used
			// instead of FromArgb; for example, 0x0000FF becomes pure red.
			return ColorTranslator.FromWin32((int)colorResult);
		}
		public static Color GetColor(IVsUIShell2 vsShell, __VSSYSCOLOREX color)
		{
			return GetColor(vsShell, (int)color);
		}
		protected Color GetColor(__VSSYSCOLOREX color)
		{
			return GetColor(_VSShell, (int)color);
		}

		public static Color GetColor(IVsUIShell2 vsShell, __VSSYSCOLOREX3 color)
		{
			return GetColor(vsShell, (int)color);
		}
		protected Color GetColor(__VSSYSCOLOREX3 color)
		{
			return GetColor(_VSShell, (int)color);
		}
	}
}
