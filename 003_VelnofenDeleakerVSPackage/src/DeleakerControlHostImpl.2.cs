using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;
using LanriTo;
using Microsoft.VisualStudio.Shell.Interop;

namespace Velnofen.DeleakerVSPackage
{
  partial class DeleakerControlHostImpl : DeleakerControlHost
  {
    /// <summary>
    /// Every host call forwards to this package, so it must not be null.
    /// </summary>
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

    /// <summary>
    /// Picks a theme provider by the environment's version string; returns null when the UI shell
    /// service or the DTE object is unavailable, so callers must handle having no theme.
    /// </summary>
    public override IThemeProvider GetThemeProvider()
    {
      IVsUIShell2 VSUiShell = (IVsUIShell2)_Package.GetService_(typeof(SVsUIShell));

      if (VSUiShell == null)
        return null;

      if (_Package.Dte == null)
        return null;

      string version = _Package.Dte.Version;

      // Only the exact strings "8.0" and "9.0" get the older provider; any other value, including
      // unrecognised ones, falls through to the 2010-or-higher provider.
      if (version == "8.0" || version == "9.0")
        return new VS2008OrLowerThemeProvider(VSUiShell);

      return new VS2010OrHigherThemeProvider(VSUiShell);
    }
  }
}
