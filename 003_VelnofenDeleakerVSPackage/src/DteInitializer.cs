/*
 * Delays the package's DTE setup until the shell leaves its zombie state. The constructor
 * subscribes to shell property changes and keeps the cookie. When VSSPROPID_Zombie changes to
 * false, the handler unsubscribes with that cookie and then calls the package's OnDTEAvailable.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using System.ComponentModel.Design;

using EnvDTE;
using IDTEOutputWindow = EnvDTE.OutputWindow;
using IDTEWindow       = EnvDTE.Window;
using LanriTo;

namespace Velnofen.DeleakerVSPackage
{
	// a vshell can be unavailable immediately after package initialization,
	// to get around this IVsShellPropertyEvents are used
	class DteInitializer : IVsShellPropertyEvents
	{
		IVsShell _VsShell;
		uint _Cookie;
		DeleakerVSPackage _Package;

		internal DteInitializer(IVsShell _VsShell, DeleakerVSPackage Package)
		{
			this._VsShell = _VsShell;
			_Package = Package;

			// Throws if the subscription fails, so a constructed instance is always registered
			// with the shell.
			ErrorHandler.ThrowOnFailure(this._VsShell.AdviseShellPropertyChanges(this, out _Cookie));
		}

		#region IVsShellPropertyEvents Members

		int IVsShellPropertyEvents.OnShellPropertyChange(int propid, object var)
		{
			if ((int)__VSSPROPID.VSSPROPID_Zombie == propid)
			{
				if (false == (bool)var)
				{
					// zombie state dependent code here
					ErrorHandler.ThrowOnFailure(_VsShell.UnadviseShellPropertyChanges(_Cookie));
					// The cookie is cleared after unadvising and before OnDTEAvailable runs, so
					// later shell events no longer reach this object.
					_Cookie = 0;

					_Package.OnDTEAvailable();
				}
			}
			return VSConstants.S_OK;
		}

		#endregion
	}
}
