/*
 * Holds the user-editable settings as one object whose attributes (Category, DisplayName,
 * Description, Browsable, TypeConverter, Editor) decide how a property grid groups, labels,
 * converts and edits each value. The constructor fills the defaults first: field initializers,
 * then intermediate module and function lists from DeleakerSDK.Api, then paths, leak types and
 * stack depth from Consts. After that, each setter stores the new value and raises PropertyChanged
 * through NotifyPropertyChanged, so any subscriber to that event can react to a single named
 * property.
 */
using System.ComponentModel;
using System.Windows.Forms;
using LanriTo.RADStudio;

namespace LanriTo
{
	/// <summary>
	/// The class-level DisplayName gives the object the label "Settings" wherever a designer shows
	/// the object itself rather than its members.
	/// </summary>
	[DisplayName("Settings")]
	public class SettingsProps : INotifyPropertyChanged
	{
		#region ask for stuff

		/// <summary>
		/// Properties in this region are Browsable(false), so a property grid does not list them,
		/// but code can still read and write them and they still raise PropertyChanged; every one
		/// starts out true.
		/// </summary>
		[Category("Settings")]
		[Browsable(false)]
		public bool AskForLeakMonitoring
		{
			get { return _AskForLeakMonitoring; }
			set
			{
				// Raising the event only when the stored value differs means that assigning the
				// same value twice produces one notification, not two.
				if (_AskForLeakMonitoring != value)
				{
					_AskForLeakMonitoring = value;
					// The string passed here must match the property name exactly, since
					// subscribers receive only this text; renaming the property without updating
					// the literal leaves them listening for a name that never arrives.
					NotifyPropertyChanged("AskForLeakMonitoring");
				}
			}
		}
		private bool _AskForLeakMonitoring = true;

		[Category("Settings")]
		[Browsable(false)]
		public bool AskForLeakTypesToMonitor
		{
			get { return _AskForLeakTypesToMonitor; }
			set
			{
				if (_AskForLeakTypesToMonitor != value)
				{
					_AskForLeakTypesToMonitor = value;
					NotifyPropertyChanged("AskForLeakTypesToMonitor");
				}
			}
		}
		private bool _AskForLeakTypesToMonitor = true;

		[Category("Settings")]
		[Browsable(false)]
		public bool AskAreYouSureToDisableDeleaker
		{
			get { return _AskAreYouSureToDisableDeleaker; }
			set
			{
				if (_AskAreYouSureToDisableDeleaker != value)
				{
					_AskAreYouSureToDisableDeleaker = value;
					NotifyPropertyChanged("AskAreYouSureToDisableDeleaker");
				}
			}
		}
		private bool _AskAreYouSureToDisableDeleaker = true;

		[Category("Settings")]
		[Browsable(false)]
		public bool AskEnableLeaksCollectionOnProcessTermination
		{
			get { return _AskEnableLeaksCollectionOnProcessTermination; }
			set
			{
				if (_AskEnableLeaksCollectionOnProcessTermination != value)
				{
					_AskEnableLeaksCollectionOnProcessTermination = value;
					NotifyPropertyChanged("AskEnableLeaksCollectionOnProcessTermination");
				}
			}
		}
		private bool _AskEnableLeaksCollectionOnProcessTermination = true;

		[Category("Settings")]
		[Browsable(false)]
		public bool ShowModuleAddedToExceptionsDialog
		{
			get { return _ShowModuleAddedToExceptionsDialog;}
			set
			{
				if(_ShowModuleAddedToExceptionsDialog != value)
				{
					_ShowModuleAddedToExceptionsDialog = value;
					NotifyPropertyChanged("ShowModuleAddedToExceptionsDialog");
				}
			}
		}
		private bool _ShowModuleAddedToExceptionsDialog = true;

		[Category("Settings")]
		[Browsable(false)]
		public bool ShowFunctionAddedToExceptionsDialog
		{
			get { return _ShowFunctionAddedToExceptionsDialog;}
			set
			{
				if(_ShowFunctionAddedToExceptionsDialog != value)
				{
					_ShowFunctionAddedToExceptionsDialog = value;
					NotifyPropertyChanged("ShowFunctionAddedToExceptionsDialog");
				}
			}
		}
		private bool _ShowFunctionAddedToExceptionsDialog = true;

		[Category("Settings")]
		[DisplayName("Notify about hidden leaks")]
		[Browsable(false)]
		public bool ShowSomeLeaksHiddenDialog
		{
			get { return _ShowSomeLeaksHiddenDialog;}
			set
			{
				if(_ShowSomeLeaksHiddenDialog != value)
				{
					_ShowSomeLeaksHiddenDialog = value;
					NotifyPropertyChanged("ShowSomeLeaksHiddenDialog");
				}
			}
		}
		private bool _ShowSomeLeaksHiddenDialog = true;

		[Category("Settings")]
		[DisplayName("Notify about issues related with partial PDB files")]
		[Browsable(false)]
		public bool ShowPartialPDBWarningDialog
		{
			get { return _ShowPartialPDBWarningDialog;}
			set
			{
				if(_ShowPartialPDBWarningDialog != value)
				{
					_ShowPartialPDBWarningDialog = value;
					NotifyPropertyChanged("ShowPartialPDBWarningDialog");
				}
			}
		}
		private bool _ShowPartialPDBWarningDialog = true;


		#endregion

		/// <summary>
		/// Starts as false, so message boxes are shown unless this is switched on.
		/// </summary>
		[Category("General Settings")]
		[DisplayName("Silent mode")]
		[Description("If True, doesn't display message boxes. It's useful for automation.")]
		public bool SilentMode
		{
			get { return _silentMode; }
			set
			{
				if (_silentMode != value)
				{
					_silentMode = value;
					NotifyPropertyChanged("SilentMode");
				}
			}
		}
		private bool _silentMode = false;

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
		private bool _askForPreferredProfilerMode = true;

		/// <summary>
		/// Stored as a plain int and turned into display text by ProfilerModeConverter; the
		/// constructor never sets it, so a new instance starts at 0.
		/// </summary>
		[Category("General Settings")]
		[DisplayName("Profiler mode")]
		[Description("Deleaker can profile either unmanaged or .net code. Select the mode you need.")]
		[TypeConverter(typeof(ProfilerModeConverter))]
		public int ProfilerMode
		{
			get { return _profilerMode; }
			set
			{
				if (_profilerMode != value)
				{
					_profilerMode = value;
					NotifyPropertyChanged("ProfilerMode");
				}
			}
		}
		private int _profilerMode;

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
		private bool _ShowFullStack = false;

		/// <summary>
		/// Has no field initializer; the constructor sets it from Consts.DefaultMaxStackDepth.
		/// </summary>
		[Category("General Settings")]
		[DisplayName("Maximum stack depth")]
		[Description("Maximum stack depth that Deleaker stores for an allocation")]
		public int MaxStackDepth
		{
			get { return _MaxStackDepth; }
			set
			{
				if (_MaxStackDepth != value)
				{
					_MaxStackDepth = value;
					NotifyPropertyChanged("MaxStackDepth");
				}
			}
		}
		private int _MaxStackDepth;


		[Category("General Settings")]
		[DisplayName("Monitor leaks")]
		[Description("If True, Deleaker is enabled. Otherwise, no allocations are collected when debugging the application")]
		[Browsable(false)]
		public bool Enabled
		{
			get { return _Enabled; }

			set
			{
				if (_Enabled != value)
				{
					_Enabled = value;
					NotifyPropertyChanged("Enabled");
				}
			}
		}
		/// <summary>
		/// With no access modifier, this field is private like the other backing fields.
		/// </summary>
		bool _Enabled = true;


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
		private bool _CollectLeaksOnProcessTermination = true;


		[Browsable(false)]
		public bool UseVSColorScheme
		{
			get { return _UseVSColorScheme; }
			set
			{
			}
		}
		private bool _UseVSColorScheme = false;


		[Category("Misc")]
		[DisplayName("Intermediate modules")]
		[Description(
			"When Deleaker gets a caller of an allocation, it skips stack entries that belong to intermediate modules")]
		[TypeConverter(typeof(StringArrayConverter))]
		public string[] IntermediateModules
		{
			get { return _IntermediateModules; }
			set
			{
				// Arrays are compared by reference here, so a new array with the same contents
				// still counts as a change and raises the event.
				if (_IntermediateModules != value)
				{
					_IntermediateModules = value;
					NotifyPropertyChanged("IntermediateModules");
				}
			}
		}
		private string[] _IntermediateModules;


		[Category("Misc")]
		[DisplayName("Intermediate functions")]
		[Description(
			"When Deleaker gets a caller of an allocation, it skips stack entries that contain intermediate functions")]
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
		private string[] _IntermediateFunctions;


		[Category("Misc")]
		[DisplayName("Working directory")]
		[Description("Deleaker creates some files to function properly. This is the directory where Deleaker places those files")]
		public string WorkingDirectory
		{
			get { return _WorkingDirectory; }
			set
			{
				// Strings are compared by value, so the same text in a new string raises nothing,
				// while null and "" count as different.
				if (_WorkingDirectory != value)
				{
					_WorkingDirectory = value;
					NotifyPropertyChanged("WorkingDirectory");
				}
			}
		}
		private string _WorkingDirectory;

		[Category("Misc")]
		[DisplayName("Fast mode of tracking heap allocations")]
		[Description("When enabled, Deleaker uses a fast experimental approach to track heap allocations")]
		public bool FastTrackHeapAllocations
		{
			get { return _FastTrackHeapAllocations; }
			set
			{
				// Unlike the other setters, this one has no equality check, so every assignment
				// raises PropertyChanged, including one that repeats the current value.
				_FastTrackHeapAllocations = value;
				NotifyPropertyChanged("FastTrackHeapAllocations");
			}
		}
		private bool _FastTrackHeapAllocations = true;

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
		private bool _EnableLog = false;

		/// <summary>
		/// The value is an int shown through a converter based on the DeleakerSDK.Api.LogLevel
		/// enum; it is not set in the constructor, so it starts at 0.
		/// </summary>
		[Category("Warning: For Deleaker Developers Only")]
		[DisplayName("Deleaker debug log level")]
		[Description("Deleaker debug log level")]
		[TypeConverter(typeof(IntBasedOnEnumTypeConverter<DeleakerSDK.Api.LogLevel>))]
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
		private int _logLevel;

		[Category("Warning: For Deleaker Developers Only")]
		[DisplayName("Deleaker debug log directory")]
		[Description(
			"If debug log enabled, Deleaker writes a log to this directory. Deleaker doesn't require a log to work. The log might be required for Deleaker vendor to debug Deleaker itself"
			)]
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
		private string _LogDirectory;


		[Category("Editor")]
		[DisplayName("Current editor")]
		[Description("Select editor to open source code.")]
		[TypeConverter(typeof(EditorConverter))]
		[Editor(typeof (EditorTypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
		public Editor Editor
		{
			get { return _Editor; }
			set
			{
				if (_Editor != value)
				{
					_Editor = value;
					NotifyPropertyChanged("Editor");
				}
			}
		}

		/// <summary>
		/// The field initializer runs on every construction, before the constructor body, so each
		/// instance asks Editor.GetDefaultEditor for its starting editor.
		/// </summary>
		private Editor _Editor = Editor.GetDefaultEditor();


		[Category("Settings")]
		[Browsable(false)]
		public string AllocationListColumnsInfo
		{
			get { return _AllocationListColumnsInfo; }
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
		/// Starts as an empty string rather than null, so readers of the column layout text get ""
		/// until something is saved into it.
		/// </summary>
		private string _AllocationListColumnsInfo = "";


		[Category("General Settings")]
		[DisplayName("Allocation types")]
		[Description("Allocation types to monitor.")]
		[TypeConverter(typeof(LeakTypesListConverter))]
		[Editor(typeof (LeakTypesToMonitorTypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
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
		private LeakTypesToMonitor _LeakTypesToMonitor;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Public, so code outside the class can also raise a change notice for any name; with no
		/// subscribers the event is null and the call does nothing.
		/// </summary>
		public void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The constructor writes the backing fields directly instead of going through the setters,
		/// so building an instance raises no PropertyChanged events.
		/// </summary>
		public SettingsProps()
		{
			// The two lists come back through out parameters straight into the backing fields, so
			// each new instance starts with the defaults reported by DeleakerSDK.Api.
			DeleakerSDK.Api.DeleakerSDK_GetDefaultIntermediateFunctions(out _IntermediateFunctions);
			DeleakerSDK.Api.DeleakerSDK_GetDefaultIntermediateModules(out _IntermediateModules);
			_LogDirectory = Consts.DefaultLogDirectory;
			_WorkingDirectory = Consts.DefaultWorkingDirectory;

			// Leak types and stack depth have no field initializers; without these two lines the
			// first would stay null and the second would stay 0.
			_LeakTypesToMonitor = Consts.DefaultLeakTypesToMonitor;
			_MaxStackDepth = Consts.DefaultMaxStackDepth;
		}
	}
}
