using System;
using System.Collections.Generic;

namespace Velnofen.DeleakerVSPackage
{
	/// <summary>
	/// Adapter that forwards every LanriTo host request to the package. It holds no state
	/// of its own.
	/// </summary>
	class DeleakerControlHostImpl : LanriTo.DeleakerControlHost
	{
		DeleakerVSPackage _Package;

		public DeleakerControlHostImpl(DeleakerVSPackage Package)
		{
			_Package = Package;
		}

		public override T GetProperty<T>(string Page, string Name)
		{
			return _Package.GetProperty<T>(Page, Name);
		}
		public override void SetProperty(string Page, string Name, object Value)
		{
			_Package.SetProperty(Page, Name, Value);
		}

		public override void ShowExceptionsPage()
		{
			_Package.ShowOptionPage(typeof(ExceptionsPage));
		}
		public override void ShowSettingsPage()
		{
			_Package.ShowOptionPage(typeof(SettingsPage));
		}
		public override void ShowSymbolsPage()
		{
			_Package.ShowOptionPage(typeof(SymbolsPage));
		}

		public override void ShowWindow()
		{
			_Package.ShowObjectsToolWindow();
		}

		public override void ShowSourceCode(string Path, int LineNumber)
		{
			_Package.ShowSourceCode(Path, LineNumber);
		}

		public override List<string> GetUserSourceFiles()
		{
			return VSUtils.GetSourceFiles(_Package.Dte.Solution);
		}

		public override LanriTo.IThemeProvider GetThemeProvider()
		{
			Microsoft.VisualStudio.Shell.Interop.IVsUIShell2 vsShell =
				(Microsoft.VisualStudio.Shell.Interop.IVsUIShell2)_Package.GetService_(typeof(Microsoft.VisualStudio.Shell.Interop.SVsUIShell));

			// Returns no theme provider when the UI shell service or the DTE is not available, so
			// callers must handle null.
			if (null == vsShell)
				return null;

			if (null == _Package.Dte)
				return null;
			string dteVersion = _Package.Dte.Version;
			// Only the exact DTE version strings "8.0" and "9.0" get the older colour set. Every
			// other string, including unknown future ones, gets the __VSSYSCOLOREX3 provider.
			if (("8.0" == dteVersion) || ("9.0" == dteVersion))
				return new VS2008OrLowerThemeProvider(vsShell);	
			return new VS2010OrHigherThemeProvider(vsShell);
		}
	}
}
