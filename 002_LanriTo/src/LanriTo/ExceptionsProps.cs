/*
 * Holds the leak-filter settings shown in a property grid: flags that switch each filter on, plus
 * string lists of functions, module names, module directories and monitorable modules. The
 * constructor seeds three of the lists from the SDK defaults, while the monitorable list starts
 * empty and disabled. Every setter stores the value and raises PropertyChanged with the property's
 * name, so a bound view sees each edit. ExcludedModules alone skips the event when the new array
 * equals the old one.
 */
using System.ComponentModel;
using DeleakerSDK;

namespace LanriTo
{
    [DisplayName("Exceptions")]
    public class ExceptionsProps : INotifyPropertyChanged
    {
        /// <summary>
        /// Fills the known-leak function list and both exclusion lists through out parameters. The
        /// other fields keep their inline initializers, which run before this body.
        /// </summary>
        public ExceptionsProps()
        {
            Api.DeleakerSDK_GetDefaultExcludedFunctions(out _FunctionsToSkip);
            Api.DeleakerSDK_GetDefaultExcludedModules(out _ExcludedModules);
            Api.DeleakerSDK_GetDefaultExcludedModuleDirs(out _ExcludedModuleDirs);
        }

        private bool _IgnoreLeaksWithNoSourceFile = true;
        private bool _SkipFunctionsToSkip = true;
        
        /// <summary>
        /// Filled by the constructor; whether it is applied is switched by SkipFunctionsToSkip.
        /// </summary>
        private string[] _FunctionsToSkip;
        private bool _EnableExcludedModules = true;
        private string[] _ExcludedModules;
        private string[] _ExcludedModuleDirs;
        /// <summary>
        /// Starts as an empty array, not null, and the filter it feeds stays off until
        /// EnableMonitorableModules is set.
        /// </summary>
        private string[] _MonitorableModules = new string[0];
        private bool _EnableMonitorableModules = false;

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// The Category, DisplayName and Description attributes set the group, caption and help
        /// text a PropertyGrid shows for this property.
        /// </summary>
        [Category("Misc"), DisplayName("Hide leaks with no source file"), Description("If True, Deleaker hides leaks that are created by of one of known leaks functions")]
        public bool IgnoreLeaksWithNoSourceFile
        {
            get
            {
                return _IgnoreLeaksWithNoSourceFile;
            }
            set
            {
                _IgnoreLeaksWithNoSourceFile = value;
                NotifyPropertyChanged("IgnoreLeaksWithNoSourceFile");
            }
        }

        /// <summary>
        /// The TypeConverter lets the grid edit the array as text, one entry per line.
        /// StringArrayConverter joins entries with new lines. On input it splits on line breaks,
        /// trims each piece and drops blank ones, so the lines "a", an empty line and " b" become
        /// the two entries "a" and "b".
        /// </summary>
        [Category("Known Leaks"), DisplayName("Functions"), Description("If the hide known leaks option is True, Deleaker hides leaks that are created by these functions. Deleaker comes with a list of functions. Most of them are CRT functions that do one allocation being called the first time. Sometimes such allocations are not freed, and thus might be shown to user. To prevent this, Deleaker introduced the list of \"known leaks\""),
         TypeConverter(typeof(ExceptionsTypeConverters.StringArrayConverter))]
        public string[] FunctionsToSkip
        {
            get
            {
                return _FunctionsToSkip;
            }
            set
            {
                _FunctionsToSkip = value;
                NotifyPropertyChanged("FunctionsToSkip");
            }
        }

        [Category("Known Leaks"), DisplayName("Hide known leaks"), Description("If True, Deleaker hides leaks that are created by of one of known leaks functions")]
        public bool SkipFunctionsToSkip
        {
            get
            {
                return _SkipFunctionsToSkip;
            }
            set
            {
                _SkipFunctionsToSkip = value;
                NotifyPropertyChanged("SkipFunctionsToSkip");
            }
        }


        [Category("Excluded Modules"), DisplayName("Excluded names"), Description("If the Hide leaks from excluded modules option is True, Deleaker hides leaks that are created by the listed module"),
         TypeConverter(typeof(ExceptionsTypeConverters.StringArrayConverter))]
        public string[] ExcludedModules
        {
            get
            {
                return _ExcludedModules;
            }
            set
            {
                // Notification is skipped when Utils.AreArrayEqual reports the new array equal to
                // the current one, so reassigning the same list raises no PropertyChanged. The
                // other setters notify on every assignment, even when the value is unchanged.
                if (!Utils.AreArrayEqual(_ExcludedModules, value)) 
                {
                    _ExcludedModules = value;
                    NotifyPropertyChanged("ExcludedModules");
                }
            }
        }


        [Category("Excluded Modules"), DisplayName("Excluded directories"), Description("If the Hide leaks from excluded modules option is True, Deleaker hides leaks that are created by the module located in an excluded directory"),
         TypeConverter(typeof(ExceptionsTypeConverters.StringArrayConverter))]
        public string[] ExcludedModuleDirs
        {
            get
            {
                return _ExcludedModuleDirs;
            }
            set
            {
                _ExcludedModuleDirs = value;
                NotifyPropertyChanged("ExcludedModuleDirs");
            }
        }

        [Category("Excluded Modules"), DisplayName("Hide leaks from excluded modules"), Description("If True, Deleaker hides leaks that are created by the module listed in the excluded names list or located in an excluded directory")]
        public bool EnableExcludedModules
        {
            get
            {
                return _EnableExcludedModules;
            }
            set
            {
                _EnableExcludedModules = value;
                NotifyPropertyChanged("EnableExcludedModules");
            }
        }

        [Category("Monitorable Modules"), DisplayName("Monitorable names"), Description("Deleaker will show leaks produced by these modules only (but don't forget to set Enable Monitorable modules to True)"),
         TypeConverter(typeof(ExceptionsTypeConverters.StringArrayConverter))]
        public string[] MonitorableModules
        {
            get
            {
                return _MonitorableModules;
            }
            set
            {
                _MonitorableModules = value;
                NotifyPropertyChanged("MonitorableModules");
            }
        }

        [Category("Monitorable Modules"), DisplayName("Enable Monitorable modules"), Description("If true, Deleaker shows leaks from monitorable modules only specified in this section")]
        public bool EnableMonitorableModules
        {
            get
            {
                return _EnableMonitorableModules;
            }
            set
            {
                _EnableMonitorableModules = value;
                NotifyPropertyChanged("EnableMonitorableModules");
            }
        }

        /// <summary>
        /// Public, so code outside the setters can raise a change for any property name. With no
        /// subscribers it does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
