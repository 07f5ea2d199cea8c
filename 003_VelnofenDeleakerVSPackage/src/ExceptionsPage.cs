/*
 * Defines the "Exceptions" option page that filters which reported leaks are hidden: leaks with no
 * source file, known leak functions, excluded module names and directories, and an allow-list of
 * monitorable modules. Every property setter stores its value and raises PropertyChanged, except
 * ExcludedModules, which raises it only when the new array differs. The constructor fills the
 * three default lists from Api calls.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using LanriTo;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using DeleakerSDK;

namespace Velnofen.DeleakerVSPackage
{
	#region ExceptionsPage
	/// <summary>
	/// Registered by the package under category "Deleaker" with page name "Exceptions"; GetProperty
	/// and SetProperty reach these properties by name through reflection. COM visibility with an
	/// AutoDual class interface exposes the properties through COM.
	/// </summary>
	[CLSCompliant(false), ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("431E2496-DF19-444c-8E06-0F2F1B80A433")]
	public class ExceptionsPage : DialogPage, INotifyPropertyChanged
	{
		#region INotifyPropertyChanged
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		/// <summary>
		/// Does nothing when there are no subscribers.
		/// </summary>
		public void NotifyPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Misc
		/// <summary>
		/// Defaults to true, so leaks with no source file are hidden unless turned off.
		/// </summary>
		private bool _IgnoreLeaksWithNoSourceFile = true;

		[Category("Misc")]
		[DisplayName("Hide leaks with no source file")]
		[Description("If enabled, Deleaker hides leaks that are produced by a code that has no corresponding source file")]
		public bool IgnoreLeaksWithNoSourceFile
		{
			get { return this._IgnoreLeaksWithNoSourceFile; }
			set {
				this._IgnoreLeaksWithNoSourceFile = value;
				NotifyPropertyChanged("IgnoreLeaksWithNoSourceFile");
			}
		}

		#endregion

		#region Known Leaks

		/// <summary>
		/// Starts with the defaults from Api.DeleakerSDK_GetDefaultExcludedFunctions;
		/// StringArrayConverter provides the property-grid conversion for the array.
		/// </summary>
		private string[] _FunctionsToSkip;

		[Category("Known Leaks")]
		[DisplayName("Functions")]
		[Description("If the hide known leaks option is True, Deleaker hides leaks that are created by these functions. Deleaker comes with a list of functions. Most of them are CRT functions that do one allocation being called the first time. Sometimes such allocations are not freed, and thus might be shown to user. To prevent this, Deleaker introduced the list of \"known leaks\"")]
		[TypeConverter(typeof(StringArrayConverter))]
		public string[] FunctionsToSkip
		{
			get { return this._FunctionsToSkip; }
			set {
				this._FunctionsToSkip = value;
				NotifyPropertyChanged("FunctionsToSkip");
			}
		}

		/// <summary>
		/// Defaults to true, so the FunctionsToSkip list is applied unless turned off.
		/// </summary>
		private bool _SkipFunctionsToSkip = true;

		[Category("Known Leaks")]
		[DisplayName("Hide known leaks")]
		[Description("If True, Deleaker hides leaks that are created by of one of known leaks functions")]
		public bool SkipFunctionsToSkip
		{
			get { return this._SkipFunctionsToSkip; }
			set {
				this._SkipFunctionsToSkip = value;
				NotifyPropertyChanged("SkipFunctionsToSkip");
			}
		}

		#endregion

		#region Excluded Modules

		private string[] _ExcludedModules;

		[Category("Excluded Modules")]
		[DisplayName("Excluded names")]
		[Description("If the Hide leaks from excluded modules option is True, Deleaker hides leaks that are created by the listed module")]
		[TypeConverter(typeof(StringArrayConverter))]
		public string[] ExcludedModules
		{
			get { return this._ExcludedModules; }
			set
			{
				// Assigning an equal array neither replaces the field nor raises PropertyChanged.
				if (!Utils.AreArrayEqual(this._ExcludedModules, value))
				{
					this._ExcludedModules = value;
					NotifyPropertyChanged("ExcludedModules");
				}
			}
		}

		private string[] _ExcludedModuleDirs;

		[Category("Excluded Modules")]
		[DisplayName("Excluded directories")]
		[Description("If the Hide leaks from excluded modules option is True, Deleaker hides leaks that are created by the module located in an excluded directory")]
		[TypeConverter(typeof(StringArrayConverter))]
		public string[] ExcludedModuleDirs
		{
			get { return this._ExcludedModuleDirs; }
			set
			{
				this._ExcludedModuleDirs = value;
				NotifyPropertyChanged("ExcludedModuleDirs");
			}
		}

		/// <summary>
		/// Defaults to true, so both excluded lists apply unless turned off.
		/// </summary>
		private bool _EnableExcludedModules = true;

		[Category("Excluded Modules")]
		[DisplayName("Hide leaks from excluded modules")]
		[Description("If True, Deleaker hides leaks that are created by the module listed in the excluded names list or located in an excluded directory")]
		public bool EnableExcludedModules
		{
			get { return this._EnableExcludedModules; }
			set
			{
				this._EnableExcludedModules = value;
				NotifyPropertyChanged("EnableExcludedModules");
			}
		}

		#endregion

		#region Monitorable Modules

		private string[] _MonitorableModules;

		[Category("Monitorable Modules")]
		[DisplayName("Monitorable names")]
		[Description("Deleaker will show leaks produced by these modules only (but don't forget to set Enable Monitorable modules to True)")]
		[TypeConverter(typeof(StringArrayConverter))]
		public string[] MonitorableModules
		{
			get { return this._MonitorableModules; }
			set {
				this._MonitorableModules = value;
				NotifyPropertyChanged("MonitorableModules");
			}
		}

		/// <summary>
		/// Defaults to false, so MonitorableModules has no effect until this is enabled.
		/// </summary>
		private bool _EnableMonitorableModules;

		[Category("Monitorable Modules")]
		[DisplayName("Enable Monitorable modules")]
		[Description("If true, Deleaker shows leaks from monitorable modules only specified in this section")]
		public bool EnableMonitorableModules
		{
			get { return this._EnableMonitorableModules; }
			set {
				this._EnableMonitorableModules = value;
				NotifyPropertyChanged("EnableMonitorableModules");
			}
		}
		#endregion

		/// <summary>
		/// Each default list is written straight into its backing field, so no PropertyChanged is
		/// raised during construction.
		/// </summary>
		public ExceptionsPage()
		{
			Api.DeleakerSDK_GetDefaultExcludedFunctions(out this._FunctionsToSkip);
			Api.DeleakerSDK_GetDefaultExcludedModules(out this._ExcludedModules);
			Api.DeleakerSDK_GetDefaultExcludedModuleDirs(out this._ExcludedModuleDirs);
		}
	}
	#endregion
}
