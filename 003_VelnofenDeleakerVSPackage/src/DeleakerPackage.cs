/*
 * Hosts the leak-monitoring integration inside the IDE: the package registers menu commands, one
 * tool window and three option pages, and reacts to the debugger starting and stopping. Settings
 * are read and written by name through GetProperty and SetProperty, which locate the option page
 * registered on this class and use reflection on it. OnEnterRunMode and OnEnterDesignMode form a
 * pair around each debugging session and share the _extensionLoadedAfterDebuggingStarted and
 * _skipSession flags. QueryClose sets a static cancel flag that the next stop-debugging event
 * reads and clears, so a snapshot is not started while the IDE shuts down. Other classes reach the
 * running package through the static _Package field.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel.Design;
using System.Globalization;
using Microsoft.Win32;
using EnvDTE;
using DeleakerSDK;
using System.Diagnostics;
using LanriTo;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using LanriTo.Automation;
using System.Runtime.CompilerServices;
using DeleakerSLG;
using DeleakerLib;

namespace Velnofen.DeleakerVSPackage
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	///
	/// The minimum requirement for a class to be considered a valid package for Visual Studio
	/// is to implement the IVsPackage interface and register itself with the shell.
	/// This package uses the helper classes defined inside the Managed Package Framework (MPF)
	/// to do it: it derives from the Package class that provides the implementation of the
	/// IVsPackage interface and uses the registration attributes defined in the framework to
	/// register itself and its components with the shell.
	///
	/// The package is marked as InstalledProductRegistration: this is needed to support the
	/// Help/About dialog of Visual Studio.
	/// </summary>
	// This attribute tells the registration utility (regpkg.exe) that this class needs
	// to be registered as package.
	//

	#region DeleakerVSPackage


    [PackageRegistration(UseManagedResourcesOnly = true)]
    [ProvideAutoLoad("{ADFC4E61-0397-11D1-9F4E-00A0C911004F}")]
    [DefaultRegistryRoot(@"Software\Microsoft\VisualStudio\9.0")]
    [InstalledProductRegistrationAttribute(true, null, null, null)]
    [ProvideLoadKey("Standard", "3.0.0.0", "Deleaker", "Velnofen", 113)]
    [ProvideMenuResource(1000, 1)]
    [ProvideToolWindow(typeof(ObjectsToolWindow), Style = VsDockStyle.MDI, Width = 512, Height = 384, PositionX = 150, PositionY = 150)]
    [ProvideOptionPage(typeof(SettingsPage), "Deleaker", "Settings", 0, 0, true)]
    [ProvideOptionPage(typeof(ExceptionsPage), "Deleaker", "Exceptions", 0, 0, true)]
    [ProvideOptionPage(typeof(SymbolsPage), "Deleaker", "Symbols", 0, 0, true)]
    [Guid(GuidList.guidDeleakerPkgString)]
	public sealed partial class DeleakerVSPackage : Package, IVsInstalledProduct
    {
		/// <summary>
		/// Only created when DTE is not yet available during Initialize; it receives the shell
		/// service and this package.
		/// </summary>
		private DteInitializer _dteInitializer = null;
		/// <summary>
		/// Set by the constructor, so the most recently constructed package is the one seen here;
		/// ObjectsToolWindow reads its DeleakerControlHost through this field, and OnEnterRunMode
		/// writes a setting through it.
		/// </summary>
		public static DeleakerVSPackage _Package = null;
		public static string _dteDeleakerControlHostGlobalName = "DeleakerControlHost";
		/// <summary>
		/// Exposed through Initialized; ObjectsToolWindow builds its control at once when this is
		/// true and otherwise waits for OnInitialized.
		/// </summary>
		static bool _Initialized = false;
        DebuggerEvents _DebuggerEvents = null;
        DTE _dte = null;
        DeleakerControlHostImpl _DeleakerControlHost = null;
        /// <summary>
        /// When true at the next launch or attach, that session is not monitored: OnEnterRunMode
        /// clears this flag and sets _skipSession instead.
        /// </summary>
        bool _extensionLoadedAfterDebuggingStarted;
        /// <summary>
        /// Set for a session that is not monitored; OnEnterDesignMode consumes it, resets both
        /// flags and returns without taking a snapshot.
        /// </summary>
        bool _skipSession;
        /// <summary>
        /// Used by IDeleakerControl_GetControl to run work on this form's thread, so it must hold a
        /// form whose handle exists before that call.
        /// </summary>
        Form _mainThreadForm = null;

        public DTE Dte { get => this._dte; }
        
		public static event EventHandler OnInitialized;

		public static bool Initialized { get => _Initialized; }

		public LanriTo.DeleakerControlHost DeleakerControlHost { get => this._DeleakerControlHost; }

        /// <summary>
        /// Publishes this instance in _Package before Initialize runs and creates the control host
        /// bound to this package.
        /// </summary>
        public DeleakerVSPackage()
        {
            _Package = this;
            this._DeleakerControlHost = new DeleakerControlHostImpl(this);
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
        }

        /// <summary>
        /// Looks up the ProvideOptionPage attribute on this class whose category is "Deleaker" and
        /// whose page name equals Page, gets the package's DialogPage instance for that page type,
        /// and reads the public property Name by reflection. For example,
        /// GetProperty&lt;bool&gt;("Settings", "Enabled") reads SettingsPage.Enabled. An unknown
        /// page or property throws ArgumentException, and a T that does not match the property type
        /// throws InvalidCastException.
        /// </summary>
        public T GetProperty<T>(string Page, string Name)
        {
			// Passing false means only attributes declared on this class are searched; page names
			// are compared with ==, so the match is case-sensitive.
			ProvideOptionPageAttribute[] provideOptionPageAttributes = (ProvideOptionPageAttribute[])GetType().GetCustomAttributes(typeof(ProvideOptionPageAttribute), false);
			ProvideOptionPageAttribute provideOptionPageAttribute = null;
            foreach (ProvideOptionPageAttribute optionPage in provideOptionPageAttributes)
                if (optionPage.CategoryName == "Deleaker" && optionPage.PageName == Page)
                {
					provideOptionPageAttribute = optionPage;
					break;
                }

            if(provideOptionPageAttribute == null)
                throw new ArgumentException("Settings page '" + Page + "' not found.", "Page");

            DialogPage dialogPage = base.GetDialogPage(provideOptionPageAttribute.PageType);
            if (dialogPage == null)
                throw new InvalidOperationException("Settings page '" + Page + "' could not be instantiated.");

            PropertyInfo pi = dialogPage.GetType().GetProperty(Name);
            if (pi == null)
                throw new ArgumentException("Property '" + Name + "' not found in '" + Page + "' settings page.", "Name");

			object value = pi.GetValue(dialogPage, null);

			// A null array is turned into an empty array of the requested element type, so
			// ExceptionsPage.FunctionsToSkip read as string[] yields string[0] instead of null. A
			// null value with any other reference type T is returned as null.
			if(value == null)
			{
				Type t = typeof(T);
				if(t.IsArray)
					value = Array.CreateInstance(t.GetElementType(), 0);
			}

            return (T)value;
        }

        /// <summary>
        /// Uses the same page lookup as GetProperty, assigns the value by reflection, then persists
        /// the whole page. Value must be assignable to the property's type, otherwise SetValue
        /// throws. Change notification comes only from the page's own setter; for example, the
        /// ExceptionsPage setters raise PropertyChanged.
        /// </summary>
        public void SetProperty(string Page, string Name, object Value)
        {
			ProvideOptionPageAttribute[] provideOptionPageAttributes = (ProvideOptionPageAttribute[])GetType().GetCustomAttributes(typeof(ProvideOptionPageAttribute), false);
			ProvideOptionPageAttribute provideOptionPageAttribute = null;
            foreach (ProvideOptionPageAttribute optionPage in provideOptionPageAttributes)
                if (optionPage.CategoryName == "Deleaker" && optionPage.PageName == Page)
                {
					provideOptionPageAttribute = optionPage;
					break;
                }

            if (provideOptionPageAttribute == null)
                throw new ArgumentException("Settings page '" + Page + "' not found.", "Page");

            DialogPage dialogPage = base.GetDialogPage(provideOptionPageAttribute.PageType);
            if (dialogPage == null)
                throw new InvalidOperationException("Settings page '" + Page + "' could not be instantiated.");

            PropertyInfo pi = dialogPage.GetType().GetProperty(Name);
            if (pi == null)
                throw new ArgumentException("Property '" + Name + "' not found in '" + Page + "' settings page.", "Name");

			pi.SetValue(dialogPage, Value, null);

			if (dialogPage is DialogPage)
			{
				// Saves right after each assignment, so every SetProperty call writes the page to
				// storage at once.
				dialogPage.SaveSettingsToStorage();
			}
			else
			{
				throw new InvalidOperationException("Settings page '" + Page + "' is not a valid DialogPage.");
			}
        }

        /// <summary>
        /// FindToolWindow with instance id 0 and create set to true returns the single
        /// ObjectsToolWindow and creates it on the first call. Each call also shows the frame, so
        /// the debugger handlers that use this as a getter bring the window forward as a side
        /// effect. The "as" cast gives null if the pane is of another type.
        /// </summary>
        public ObjectsToolWindow ShowObjectsToolWindow()
        {
            ToolWindowPane window = base.FindToolWindow(typeof(ObjectsToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
                throw new NotSupportedException(Resources.CanNotCreateWindow);

            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());

            return window as ObjectsToolWindow;
        }

        /// <summary>
        /// Public wrapper that lets other objects call the protected Package.GetService.
        /// </summary>
        public object GetService_(Type serviceType)
        {
            return base.GetService(serviceType);
        }

        #region Package Members
        /// <summary>
        /// Package initialization.
        /// </summary>
        protected override void Initialize()
        {
			Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));

            // base.Initialize runs first so that the package's service provider is ready for the
            // GetService calls below.
            base.Initialize();

			//// Add our command handlers for menu (commands must exist in the .vsct file)
			OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
			// Without the menu command service no commands are registered, but the DTE setup below
			// still runs.
			if(null != mcs)
			{
				// Registers six commands. Enable and Disable are OleMenuCommand instances with
				// BeforeQueryStatus handlers, so their visibility is recomputed from the Enabled
				// setting each time the menu is queried.
				CommandID menuCommandID = new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerObjects);
				MenuCommand menuCmd = new MenuCommand(this.OnMenuShowObjects, menuCommandID);
				mcs.AddCommand(menuCmd);
				menuCommandID = new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerOptions);
				menuCmd = new MenuCommand(this.OnMenuShowOptions, menuCommandID);
				mcs.AddCommand(menuCmd);
				menuCommandID = new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerEnable);
				OleMenuCommand menuCmdOle = new OleMenuCommand(this.OnMenuEnableDeleaker, menuCommandID);
				menuCmdOle.BeforeQueryStatus += this.EnableDeleakerMenuItem_BeforeQueryStatus;
				mcs.AddCommand(menuCmdOle);
				menuCommandID = new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerDisable);
				menuCmdOle = new OleMenuCommand(this.OnMenuDisableDeleaker, menuCommandID);
				menuCmdOle.BeforeQueryStatus += this.DisableDeleakerMenuItem_BeforeQueryStatus;
				mcs.AddCommand(menuCmdOle);
				menuCommandID = new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerBuy);
				menuCmd = new MenuCommand(this.OnMenuBuy, menuCommandID);
				mcs.AddCommand(menuCmd);
				menuCommandID = new CommandID(GuidList.guidDeleakerCmdSet, (int)PkgCmdIDList.cmdidDeleakerHomePage);
				menuCmd = new MenuCommand(this.OnMenuHomePage, menuCommandID);
				mcs.AddCommand(menuCmd);
			}

            // When DTE is not available yet, DteInitializer is handed the shell service and this
            // package; otherwise OnDTEAvailable runs directly.
            this._dte = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE)) as DTE;
            if (this._dte == null)
            {
				IVsShell shellServices = GetService(typeof(SVsShell)) as IVsShell;
				_dteInitializer = new DteInitializer(shellServices, this);
            }
            else
            {
				OnDTEAvailable();
			}
        }

        /// <summary>
        /// Visible is the inverse of Enabled, and the Disable handler below uses Enabled directly,
        /// so exactly one of the two items is shown.
        /// </summary>
        void EnableDeleakerMenuItem_BeforeQueryStatus(object sender, EventArgs e)
        {
			OleMenuCommand cmdBtn = sender as OleMenuCommand;
			if(cmdBtn != null)
				cmdBtn.Visible = !GetProperty<bool>("Settings", "Enabled");
		}

		void DisableDeleakerMenuItem_BeforeQueryStatus(object sender, EventArgs e)
		{
			OleMenuCommand cmdBtn = sender as OleMenuCommand;
			if (cmdBtn != null)
				cmdBtn.Visible = GetProperty<bool>("Settings", "Enabled");
		}

		void OnMenuShowObjects(object sender, EventArgs e)
        {
			this.ShowObjectsToolWindow();
		}

		void OnMenuShowOptions(object sender, EventArgs e)
		{
			this.ShowOptionPage(typeof(SettingsPage));
		}

		/// <summary>
		/// Writes and saves Enabled; the next status query swaps which of the Enable and Disable
		/// items is visible.
		/// </summary>
		void OnMenuEnableDeleaker(object sender, EventArgs e)
		{
			SetProperty("Settings", "Enabled", true);
		}

		void OnMenuDisableDeleaker(object sender, EventArgs e)
		{
			SetProperty("Settings", "Enabled", false);
		}

		/// <summary>
		/// Process.Start with a string hands it to the shell to open.
		/// </summary>
		void OnMenuBuy(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start(Consts.OrderPage);
		}

		void OnMenuHomePage(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start(Consts.HomePage);
		}

		#endregion

		#region IDE Events

		/// <summary>
		/// Acts only on launch or attach; all other reasons are ignored, as is every session while
		/// Enabled is false. In order, it handles a session started before the package loaded, then
		/// the ask-to-monitor prompt, then the leak-type prompt used in sampling mode.
		/// </summary>
		public void OnEnterRunMode(dbgEventReason Reason)
		{
            if (dbgEventReason.dbgEventReasonLaunchProgram == Reason || dbgEventReason.dbgEventReasonAttachProgram == Reason)
            {
                if (this.GetProperty<bool>("Settings", "Enabled"))
                {
                    // When the package loaded after debugging had already started, this session is
                    // marked to be skipped and a notice is shown; OnEnterDesignMode clears the
                    // mark when the session ends.
                    if (this._extensionLoadedAfterDebuggingStarted)
                    {
                        this._skipSession = true;
                        this._extensionLoadedAfterDebuggingStarted = false;

                        this.ShowObjectsToolWindow().DeleakerControl.ShowExtensionLoadedAfterDebuggingStarted(true);

                        return;
                    }
                    else
                        this.ShowObjectsToolWindow().DeleakerControl.ShowExtensionLoadedAfterDebuggingStarted(false);

                    // Asks only when AskForLeakMonitoring is true and SilentMode is false. Yes
                    // sets Enabled to true and any other result sets it to false; the inverted
                    // "don't ask" checkbox is stored as the new AskForLeakMonitoring.
                    if (this.GetProperty<bool>("Settings", "AskForLeakMonitoring") && !this.GetProperty<bool>("Settings", "SilentMode"))
                    {
                        AskForMonitoringDialog dialog = new AskForMonitoringDialog();

						DialogResult dr = dialog.ShowDialog(this.ShowObjectsToolWindow().Window);
                        this.SetProperty("Settings", "AskForLeakMonitoring", !dialog.checkBoxDontAskMeAgain.Checked);
                        _Package.SetProperty("Settings", "Enabled", DialogResult.Yes == dr);
                        dialog.Dispose();
                    }

                    // The leak-type prompt appears only in sampling mode. Only OK saves the
                    // choices, so a cancelled dialog leaves both settings unchanged.
                    if (GetProperty<DeEnumProfilerMode>("Settings", "ProfilerMode") == DeEnumProfilerMode.SamplingMode)
                    {
                        if (this.GetProperty<bool>("Settings", "AskForLeakTypesToMonitor") && !GetProperty<bool>("Settings", "SilentMode"))
                        {
                            StartupSelectLeakTypesDialog dialog = new StartupSelectLeakTypesDialog(GetProperty<LeakTypesToMonitor>("Settings", "LeakTypesToMonitor"));

							if (DialogResult.OK == dialog.ShowDialog(this.ShowObjectsToolWindow().Window))
                            {
								this.SetProperty("Settings", "AskForLeakTypesToMonitor", !dialog.checkBoxDontAskMeAgain.Checked);
								this.SetProperty("Settings", "LeakTypesToMonitor", dialog.LeakTypesToMonitor);
                            }
                            dialog.Dispose();
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Acts only on stop-debugging or end-program. A skipped session resets both flags, keeps
		/// the notice shown and returns. Otherwise, when Enabled is true, it hides the notice and
		/// decides whether to start a snapshot. For example, on StopDebugging with no IDE close
		/// pending and CollectLeaksOnProcessTermination false, shouldCancelSnapshotMaking becomes
		/// true and no snapshot is taken. On EndProgram it stays false and a snapshot starts.
		/// </summary>
		public void OnEnterDesignMode(dbgEventReason Reason)
        {
            if (dbgEventReason.dbgEventReasonStopDebugging == Reason || dbgEventReason.dbgEventReasonEndProgram == Reason)
            {
				this._DeleakerControlHost.Log(string.Format("OnEnterDesignMode: {0}", Reason.ToString()));
                
				if(this._skipSession)
                {
                    this._extensionLoadedAfterDebuggingStarted = false;
					this._skipSession = false;

                    this.ShowObjectsToolWindow().DeleakerControl.ShowExtensionLoadedAfterDebuggingStarted(true);

                    return;
                }

                if (this.GetProperty<bool>("Settings", "Enabled"))
                {
                    ObjectsToolWindow objectsToolWindow = this.ShowObjectsToolWindow();
					if (objectsToolWindow != null)
                    {
                        objectsToolWindow.DeleakerControl.ShowExtensionLoadedAfterDebuggingStarted(false);

                        bool shouldCancelSnapshotMaking = false;
                        if(dbgEventReason.dbgEventReasonStopDebugging == Reason)
                        {
                            // Reading the flag clears it, so a pending IDE close cancels only this
                            // one stop.
                            shouldCancelSnapshotMaking = QueryAndClearShouldCancelSnapshotMaking();
                            if (!shouldCancelSnapshotMaking)
                            {
                                // The prompt needs SilentMode off,
                                // AskEnableLeaksCollectionOnProcessTermination on and sampling
                                // mode. Its answer is saved first and then read back on the line
                                // below.
                                if (!this.GetProperty<bool>("Settings", "SilentMode") && this.GetProperty<bool>("Settings", "AskEnableLeaksCollectionOnProcessTermination") && this.GetProperty<DeEnumProfilerMode>("Settings", "ProfilerMode") == DeEnumProfilerMode.SamplingMode)
                                {
                                    AskForCollectionLeaksOnTerminationDialog dialog = new AskForCollectionLeaksOnTerminationDialog();
									DialogResult dr = dialog.ShowDialog(objectsToolWindow.Window);
                                    this.SetProperty("Settings", "CollectLeaksOnProcessTermination", DialogResult.Yes == dr);
                                    this.SetProperty("Settings", "AskEnableLeaksCollectionOnProcessTermination", !dialog.DontAskMeAgain);
                                }

                                shouldCancelSnapshotMaking = !this.GetProperty<bool>("Settings", "CollectLeaksOnProcessTermination");
                            }
                        }

                        // Checked again here because the flag may have been set after this session
                        // began.
                        if (!shouldCancelSnapshotMaking && !_extensionLoadedAfterDebuggingStarted)
                            objectsToolWindow.StartMakingSnapshot();
                    }
                }
            }
        }

        #endregion

		/// <summary>
		/// A null result from QueryUserForFile ends the call. Otherwise the file is opened through
		/// DTE and the caret moves to lineNumber with the line selected. Any exception from opening
		/// or navigating is swallowed, so a failure leaves the editor unchanged without an error.
		/// </summary>
		public void ShowSourceCode(string path, int lineNumber)
        {
			path = Utils.QueryUserForFile(path);
			if(path == null)
				return;

			path = Utils.GetExactPathName(path);

            try
            {
				DTE dte = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE)) as DTE;
                Window window = dte.ItemOperations.OpenFile(path, EnvDTE.Constants.vsViewKindPrimary);
				TextSelection ts = (TextSelection)window.Document.Selection;
                ts.GotoLine(lineNumber, true);
            }
			catch (Exception) { }
		}

        #region IVsInstalledProduct Members

        /// <summary>
        /// The IVsInstalledProduct members supply the About box data, and each returns S_OK.
        /// </summary>
        public int IdBmpSplash(out uint pIdBmp)
        {
            pIdBmp = 0;
			return VSConstants.S_OK;
		}

        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            pIdIco = 400;
			return VSConstants.S_OK;
		}

        public int OfficialName(out string pbstrName)
        {
			pbstrName = Resources.ProductName;
			return VSConstants.S_OK;
		}

        public int ProductDetails(out string pbstrProductDetails)
        {
			pbstrProductDetails = Resources.ProductDetails;
			return VSConstants.S_OK;
		}

        public int ProductID(out string pbstrPID)
        {
            // Reports the assembly version as text in the form major.minor.build.revision.
            pbstrPID = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return VSConstants.S_OK;
		}

		#endregion

		/// <summary>
		/// The flag is set before the base call, so a stop-debugging event caused by closing the
		/// IDE skips the snapshot. The flag stays set until the next stop-debugging reads it.
		/// </summary>
		protected override int QueryClose(out bool pfCanClose)
		{
            _CancelSnapshotMaking = true;
			return base.QueryClose(out pfCanClose);
		}


        /// <summary>
        /// Static and read-and-reset: QueryAndClearShouldCancelSnapshotMaking returns the current
        /// value and sets it back to false.
        /// </summary>
        static bool _CancelSnapshotMaking = false;
        public static bool QueryAndClearShouldCancelSnapshotMaking()
        {
            bool ret = _CancelSnapshotMaking;
            _CancelSnapshotMaking = false;
            return ret;
        }

        #region Automation

        /// <summary>
        /// Invoke runs the delegate on _mainThreadForm's thread and blocks the caller until it
        /// returns. The delegate also shows the tool window.
        /// </summary>
        internal IInternalDeleakerControl IDeleakerControl_GetControl()
        {
            return (IInternalDeleakerControl)this._mainThreadForm.Invoke((MethodInvokerT<IInternalDeleakerControl>)(delegate ()
            {
                return this.ShowObjectsToolWindow().DeleakerControl.GetIDeleakerControl();
            }));
        }
		#endregion
	}
	#endregion

	#region GuidList
	// Helper class that stores the GUIDs needed to build the .vsct file.
	internal static class GuidList
    {
		/// <summary>
		/// The package Guid attribute uses the package string, and the command set GUID built below
		/// is used in every CommandID in Initialize.
		/// </summary>
		public const string guidDeleakerPkgString = "454df3fd-3b27-4d4f-a49d-e0f84319fc98";
        public const string guidDeleakerCmdSetString = "f3d3e781-66fb-434b-9cdc-d699581765d7";

		// [ObjectsToolWindow]
		public const string guidObjectsToolWindowPersistanceString = "9f99c792-068b-47aa-8023-af37ccf016cc";
		// [/ObjectsToolWindow]

		// [StackToolWindow]
		public const string guidStackToolWindowPersistanceString = "8C5E6838-5A80-41aa-8F50-78A98529822F";
		// [/StackToolWindow]

		public static readonly Guid guidDeleakerCmdSet = new Guid(guidDeleakerCmdSetString);
    }
	#endregion
}
