/*
 * Adapts the package to the LanriTo DeleakerControlHost base class. Each override passes its
 * request straight to the DeleakerVSPackage held in _Package, so property reads and writes, option
 * pages, the objects tool window and source navigation all run in the package. GetUserSourceFiles
 * walks the package's DTE solution through VSUtils, and GetThemeProvider picks a color source from
 * the DTE version string.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;
using LanriTo;
using Microsoft.VisualStudio.Shell.Interop;

namespace Velnofen.DeleakerVSPackage
{
	/// <summary>
	/// Реализация нашей службы "приёмника" для передачи сообщений от Deleaker
	/// Adapter that forwards every LanriTo host request to the package. It holds no state
	/// of its own.
	/// </summary>
	partial class DeleakerControlHostImpl : DeleakerControlHost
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

		public override IThemeProvider GetThemeProvider()
		{
			// Returns null when either the shell UI service or the DTE is unavailable, so callers
			// must cope with having no provider. Only the exact strings "8.0" and "9.0" get the
			// older palette; any other version string gets the VS2010-or-higher provider.
			IVsUIShell2 uiShell = _Package.GetService_(typeof(SVsUIShell)) as IVsUIShell2;
			if (uiShell == null)
				return null;

			EnvDTE.DTE dte = _Package.Dte;
			if (dte == null)
				return null;
			string Version = dte.Version;
			if (Version == "8.0" || Version == "9.0")
				return new VS2008OrLowerThemeProvider(uiShell);
			return new VS2010OrHigherThemeProvider(uiShell);
		}
	}
}
