/*
 * Holds the Deleaker options shown on a Visual Studio options page, and raises PropertyChanged
 * when a value changes. DialogPage persists the public properties. The Browsable(false) ones are
 * hidden from the grid and hold prompt and dialog flags plus the column layout; the rest appear in
 * the grid grouped by Category. Defaults come from field initializers and from the constructor,
 * which fills intermediate functions and modules from the SDK, and directories and allocation
 * types from Consts. At read time the Deleaker_Enable environment variable can override Enabled.
 */
using System;
using System.ComponentModel;
using LanriTo;
using DeleakerSDK;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using System.Drawing.Design;
using Microsoft.VisualStudio.Shell.Interop;


namespace Velnofen.DeleakerVSPackage
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(false), ComVisible(true)]
	[Guid("82DCB2E5-A281-48b4-97B0-09DF6FEC6214")]
	public class SettingsPage : DialogPage, INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised through NotifyPropertyChanged with the property's name. Every setter except
		/// FastTrackHeapAllocations raises it only when the new value differs from the stored one.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		/// <summary>
		/// The hidden flags below start true. Assigning the value a flag already holds raises no
		/// PropertyChanged.
		/// </summary>
		bool _AskForLeakMonitoring = true;
		[Category("Settings")]
		[Browsable(false)]
		public bool AskForLeakMonitoring
		{
			get
			{
				return _AskForLeakMonitoring;
			}
			set
			{
				if (_AskForLeakMonitoring != value)
				{
					_AskForLeakMonitoring = value;
					NotifyPropertyChanged("AskForLeakMonitoring");
				}
			}
		}

		bool _AskForLeakTypesToMonitor = true;
		[Category("Settings")]
		[Browsable(false)]
		public bool AskForLeakTypesToMonitor
		{
			get
			{
				return _AskForLeakTypesToMonitor;
			}
			set
			{
				if (_AskForLeakTypesToMonitor != value)
				{
					_AskForLeakTypesToMonitor = value;
					NotifyPropertyChanged("AskForLeakTypesToMonitor");
				}
			}
		}

		bool _AskAreYouSureToDisableDeleaker = true;
		[Category("Settings")]
		[Browsable(false)]
		public bool AskAreYouSureToDisableDeleaker
		{
			get
			{
				return _AskAreYouSureToDisableDeleaker;
			}
			set
			{
				if (_AskAreYouSureToDisableDeleaker != value)
				{
					_AskAreYouSureToDisableDeleaker = value;
					NotifyPropertyChanged("AskAreYouSureToDisableDeleaker");
				}
			}
		}
		bool _AskEnableLeaksCollectionOnProcessTermination = true;
		[Category("Settings")]
		[Browsable(false)]
		public bool AskEnableLeaksCollectionOnProcessTermination
		{
			get
			{
				return _AskEnableLeaksCollectionOnProcessTermination;
			}
			set
			{
				if (_AskEnableLeaksCollectionOnProcessTermination != value)
				{
					_AskEnableLeaksCollectionOnProcessTermination = value;
					NotifyPropertyChanged("AskEnableLeaksCollectionOnProcessTermination");
				}
			}
		}

		bool _ShowModuleAddedToExceptionsDialog = true;
		[Category("Settings")]
		[Browsable(false)]
		public bool ShowModuleAddedToExceptionsDialog
		{
			get { return _ShowModuleAddedToExceptionsDialog; }
			set
			{
				if (_ShowModuleAddedToExceptionsDialog != value)
				{
					_ShowModuleAddedToExceptionsDialog = value;
					NotifyPropertyChanged("ShowModuleAddedToExceptionsDialog");
				}
			}
		}

		bool _ShowFunctionAddedToExceptionsDialog = true;
		[Category("Settings")]
		[Browsable(false)]
		public bool ShowFunctionAddedToExceptionsDialog
		{
			get { return _ShowFunctionAddedToExceptionsDialog; }
			set
			{
				if (_ShowFunctionAddedToExceptionsDialog != value)
				{
					_ShowFunctionAddedToExceptionsDialog = value;
					NotifyPropertyChanged("ShowFunctionAddedToExceptionsDialog");
				}
			}
		}
		
		bool _ShowSomeLeaksHiddenDialog = true;
		[Category("Settings")]
		[DisplayName("Notify about hidden leaks")]
		[Browsable(false)]
		public bool ShowSomeLeaksHiddenDialog
		{
			get { return _ShowSomeLeaksHiddenDialog; }
			set
			{
				if (_ShowSomeLeaksHiddenDialog != value)
				{
					_ShowSomeLeaksHiddenDialog = value;
					NotifyPropertyChanged("ShowSomeLeaksHiddenDialog");
				}
			}
		}
		bool _ShowPartialPDBWarningDialog = true;
		[Category("Settings")]
		[DisplayName("Notify about issues related with partial PDB files")]
		[Browsable(false)]
		public bool ShowPartialPDBWarningDialog
		{
			get { return _ShowPartialPDBWarningDialog; }
			set
			{
				if (_ShowPartialPDBWarningDialog != value)
				{
					_ShowPartialPDBWarningDialog = value;
					NotifyPropertyChanged("ShowPartialPDBWarningDialog");
				}
			}
		}

		/// <summary>
		/// Starts false through default initialization, unlike most flags on this page.
		/// </summary>
		bool _silentMode;
		[Category("General Settings")]
		[DisplayName("Silent mode")]
		[Description("If True, doesn't display message boxes. It's useful for automation.")]
		public bool SilentMode
		{
			get
			{
				return _silentMode;
			}
			set
			{
				if (_silentMode != value)
				{
					_silentMode = value;
					NotifyPropertyChanged("SilentMode");
				}
			}
		}

		bool _askForPreferredProfilerMode = true;
		[Category("Settings")]
		[Browsable(false)]
		public bool AskForPreferredProfilerMode
		{
			get { return _askForPreferredProfilerMode; }
			set
			{
				if (_askForPreferredProfilerMode != value)
				{
					_askForPreferredProfilerMode = value;
					NotifyPropertyChanged("AskForPreferredProfilerMode");
				}
			}
		}
		
		/// <summary>
		/// Stored as an int, which ProfilerModeConverter maps to and from the text shown in the
		/// grid. It starts at 0, and the setter stores any int without a range check.
		/// </summary>
		int _profilerMode;

		[Category("General Settings")]
		[DisplayName("Profiler mode")]
		[Description("Deleaker can profile either unmanaged or .net code. Select the mode you need.")]
		[TypeConverter(typeof(ProfilerModeConverter))]
		public int ProfilerMode
		{
			get
			{
				return _profilerMode;
			}
			set
			{
				if (_profilerMode != value)
				{
					_profilerMode = value;
					NotifyPropertyChanged("ProfilerMode");
				}
			}
		}

		bool _ShowFullStack;
		[Category("General Settings")]
		[DisplayName("Show full stack")]
		[Description("If True, Deleaker displays full stack trace. Otherwise, shows only entries that correspond with user's source code")]
		public bool ShowFullStack
		{
			get { return _ShowFullStack; }
			set
			{
				if (_ShowFullStack != value)
				{
					_ShowFullStack = value;
					NotifyPropertyChanged("ShowFullStack");
				}
			}
		}


		/// <summary>
		/// The default depth comes from the SDK each time a page object is constructed. Later
		/// values are stored without bounds, so zero or negative numbers are kept as given.
		/// </summary>
		int _MaxStackDepth = Api.DeleakerSDK_GetDefaultMaxStackDepth();
		[Category("General Settings")]
		[DisplayName("Maximum stack depth")]
		[Description("Maximum stack depth that Deleaker stores for an allocation")]
		public int MaxStackDepth
		{
			get
			{
				return _MaxStackDepth;
			}
			set
			{
				if (_MaxStackDepth != value)
				{
					_MaxStackDepth = value;
					NotifyPropertyChanged("MaxStackDepth");
				}
			}
		}

		bool _Enabled = true;
		[Category("General Settings")]
		[DisplayName("Monitor leaks")]
		[Description("If True, Deleaker is enabled. Otherwise, no allocations are collected when debugging the application")]
		public bool Enabled
		{
			get
			{
				// The environment variable wins over the stored value: "1" forces true and "0"
				// forces false. An unset variable (null) or any other text falls back to _Enabled.
				// Example: with Deleaker_Enable=0 and _Enabled true, the getter returns false, and
				// setting true raises nothing because the setter compares against the field, not
				// the getter.
				string enableEnv = System.Environment.GetEnvironmentVariable("Deleaker_Enable");
				if ("1" == enableEnv)
					return true;
				if ("0" == enableEnv)
					return false;
				else
					return _Enabled;
			}
			set
			{
				if (_Enabled != value)
				{
					_Enabled = value;
					NotifyPropertyChanged("Enabled");
				}
			}
		}

		bool _CollectLeaksOnProcessTermination = true;
		[Category("General Settings")]
		[DisplayName("Collect leaks on process termination")]
		[Description("If True, Deleaker automatically collects leaks if a process terminates by the developer. Very often, it's not required to collect leaks if the developer stops debugging")]
		public bool CollectLeaksOnProcessTermination
		{
			get { return _CollectLeaksOnProcessTermination; }
			set
			{
				if (_CollectLeaksOnProcessTermination != value)
				{
					_CollectLeaksOnProcessTermination = value;
					NotifyPropertyChanged("CollectLeaksOnProcessTermination");
				}
			}
		}

		bool _UseVSColorScheme = true;
		[Category("General Settings")]
		[DisplayName("Use Visual Studio color scheme")]
		[Description("If True, Deleaker uses the current Visual Studio color scheme")]		
		public bool UseVSColorScheme
		{
			get { return _UseVSColorScheme; }
			set
			{
				if (_UseVSColorScheme != value)
				{
					_UseVSColorScheme = value;
					NotifyPropertyChanged("UseVSColorScheme");
				}
			}
		}


		/// <summary>
		/// Arrays are compared by reference. Assigning a new array with equal contents still raises
		/// PropertyChanged, while editing an element in place raises nothing.
		/// </summary>
		string[] _IntermediateModules;
		[Category("Misc")]
		[DisplayName("Intermediate modules")]
		[Description("When Deleaker gets a caller of an allocation, it skips stack entries that belong to intermediate modules")]
		[TypeConverter(typeof(StringArrayConverter))]
		public string[] IntermediateModules
		{
			get { return _IntermediateModules; }
			set
			{
				if (_IntermediateModules != value)
				{
					_IntermediateModules = value;
					NotifyPropertyChanged("IntermediateModules");
				}
			}
		}

		string[] _IntermediateFunctions;
		[Category("Misc")]
		[DisplayName("Intermediate functions")]
		[Description("When Deleaker gets a caller of an allocation, it skips stack entries that contain intermediate functions")]
		[TypeConverter(typeof(StringArrayConverter))]
		public string[] IntermediateFunctions
		{
			get { return _IntermediateFunctions; }
			set
			{
				if (_IntermediateFunctions != value)
				{
					_IntermediateFunctions = value;
					NotifyPropertyChanged("IntermediateFunctions");
				}
			}
		}

		string _WorkingDirectory;
		[Category("Misc")]
		[DisplayName("Working directory")]
		[Description("Deleaker creates some files to function properly. This is the directory where Deleaker places those files")]
		public string WorkingDirectory
		{
			get { return _WorkingDirectory; }
			set
			{
				if (_WorkingDirectory != value)
				{
					_WorkingDirectory = value;
					NotifyPropertyChanged("WorkingDirectory");
				}
			}
		}
	
		/// <summary>
		/// This setter raises PropertyChanged on every assignment, even when the value is
		/// unchanged.
		/// </summary>
		bool _FastTrackHeapAllocations = true;
		[Category("Misc")]
		[DisplayName("Fast mode of tracking heap allocations")]
		[Description("When enabled, Deleaker uses a fast experimental approach to track heap allocations")]
		public bool FastTrackHeapAllocations
		{
			get { return _FastTrackHeapAllocations; }
			set
			{
				_FastTrackHeapAllocations = value;
				NotifyPropertyChanged("FastTrackHeapAllocations");
			}
		}

		bool _EnableLog;
		[Category("Warning: For Deleaker Developers Only")]
		[DisplayName("Enable deleaker debug log")]
		[Description("If True, Deleaker writes a log to the log directory. Deleaker doesn't require a log to work. The log might be required for Deleaker vendor to debug Deleaker itself")]
		public bool EnableLog
		{
			get { return _EnableLog; }
			set
			{
				if (_EnableLog != value)
				{
					_EnableLog = value;
					NotifyPropertyChanged("EnableLog");
				}
			}
		}

		/// <summary>
		/// Numeric level shown through LogLevelTypeConverter. It starts at 0 and is stored without
		/// a range check.
		/// </summary>
		int _logLevel;
		[Category("Warning: For Deleaker Developers Only")]
		[DisplayName("Deleaker debug log level")]
		[Description("Deleaker debug log level")]
		[TypeConverter(typeof(LogLevelTypeConverter))]
		public int LogLevel
		{
			get { return _logLevel; }
			set
			{
				if (_logLevel != value)
				{
					_logLevel = value;
					NotifyPropertyChanged("LogLevel");
				}
			}
		}

		string _LogDirectory;
		[Category("Warning: For Deleaker Developers Only")]
		[DisplayName("Deleaker debug log directory")]
		[Description("If debug log enabled, Deleaker writes a log to this directory. Deleaker doesn't require a log to work. The log might be required for Deleaker vendor to debug Deleaker itself")]
		public string LogDirectory
		{
			get { return _LogDirectory; }
			set
			{
				if (_LogDirectory != value)
				{
					_LogDirectory = value;
					NotifyPropertyChanged("LogDirectory");
				}
			}
		}

		/// <summary>
		/// Starts as an empty string rather than null. The page only stores this text and does not
		/// parse it.
		/// </summary>
		string _AllocationListColumnsInfo = "";
		[Category("Settings")]
		[Browsable(false)]
		public string AllocationListColumnsInfo
		{
			get
			{
				return _AllocationListColumnsInfo;
			}
			set
			{
				if (_AllocationListColumnsInfo != value)
				{
					_AllocationListColumnsInfo = value;
					NotifyPropertyChanged("AllocationListColumnsInfo");
				}
			}
		}

		/// <summary>
		/// The default is assigned in the constructor from Consts. Whether the != check compares
		/// contents or identity depends on how LeakTypesToMonitor defines equality. The grid edits
		/// it through the VS-specific converter and editor declared below.
		/// </summary>
		LeakTypesToMonitor _LeakTypesToMonitor;
		[Category("General Settings")]
		[DisplayName("Allocation types")]
		[Description("Allocation types to monitor.")]
		[TypeConverter(typeof(LeakTypesListConverterForVS))]
		[EditorAttribute(typeof(LeakTypesToMonitorTypeEditorForVS), typeof(UITypeEditor))]
		public LeakTypesToMonitor LeakTypesToMonitor
		{
			get { return _LeakTypesToMonitor; }
			set
			{
				if (_LeakTypesToMonitor != value)
				{
					_LeakTypesToMonitor = value;
					NotifyPropertyChanged("LeakTypesToMonitor");
				}
			}
		}

		/// <summary>
		/// Invokes the handlers synchronously on the caller's thread. With no subscribers it does
		/// nothing.
		/// </summary>
		public void NotifyPropertyChanged(string propertyName)
		{
			if (null != PropertyChanged)
				 PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Writes straight to the fields: the SDK fills the two arrays through out parameters, and
		/// the directories and allocation types come from Consts. Construction therefore raises no
		/// PropertyChanged.
		/// </summary>
		public SettingsPage()
		{
			Api.DeleakerSDK_GetDefaultIntermediateFunctions(out _IntermediateFunctions);

			Api.DeleakerSDK_GetDefaultIntermediateModules(out _IntermediateModules);

			_LogDirectory = Consts.DefaultLogDirectory;
			_WorkingDirectory = Consts.DefaultWorkingDirectory;

			_LeakTypesToMonitor = Consts.DefaultLeakTypesToMonitor;
		}
	}

	/// <summary>
	/// These empty subclasses inherit all their behaviour from the LanriTo converter and editor.
	/// They give the attributes above types declared in this namespace.
	/// </summary>
	public class LeakTypesListConverterForVS : LanriTo.LeakTypesListConverter
	{
	}

	public class LeakTypesToMonitorTypeEditorForVS : LanriTo.LeakTypesToMonitorTypeEditor
	{
	}

	public class StringArrayConverter : LanriTo.StringArrayConverter
	{
	}
}
