using System;
using System.ComponentModel;
using System.Windows.Forms;
using EnvDTE;
using DeleakerSDK;

namespace Velnofen.DeleakerVSPackage
{
	public sealed partial class DeleakerVSPackage
	{
		/// <summary>
		/// Finishes the setup once the shell gives the DTE: starts the engine through the host,
		/// follows the option pages and the debugger, publishes the automation wrapper as a DTE
		/// global and lets the tool window build its control.
		/// </summary>
		internal void OnDTEAvailable()
		{
			if (this._dte == null)
				this._dte = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE)) as DTE;

			this._mainThreadForm = new Form();
			IntPtr handle = this._mainThreadForm.Handle;

			this._DeleakerControlHost.Init(DeEnumApplicationType.AT_FORM);
			foreach (Type pageType in new Type[] { typeof(SettingsPage), typeof(ExceptionsPage), typeof(SymbolsPage) })
				((INotifyPropertyChanged)GetDialogPage(pageType)).PropertyChanged += this._DeleakerControlHost.OnPropertyChanged;

			this._DebuggerEvents = this._dte.Events.DebuggerEvents;
			this._DebuggerEvents.OnEnterRunMode += this.OnEnterRunMode;
			this._DebuggerEvents.OnEnterDesignMode += this.OnEnterDesignMode;
			// A session already running was started without the engine, so it is not monitored.
			this._extensionLoadedAfterDebuggingStarted = this._dte.Debugger.CurrentMode != dbgDebugMode.dbgDesignMode;

			this._dte.Globals[_dteDeleakerControlHostGlobalName] = new DeleakerVSPackageComWrapper(this);

			_Initialized = true;
			if (OnInitialized != null)
				OnInitialized(this, EventArgs.Empty);
		}
	}
}
