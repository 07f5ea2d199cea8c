using System.ComponentModel;

namespace LanriTo
{
    /// <summary>
    /// Where symbols come from, shown in a PropertyGrid; each setter raises PropertyChanged when the
    /// value changes.
    /// </summary>
    [DisplayName("Symbols")]
    public class SymbolsProps : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// File locations start enabled and Microsoft servers disabled.
        /// </summary>
        private bool _EnableSymbolFileLocations = true;
        private bool _EnableMicrosoftSymbolServers;
        /// <summary>
        /// Starts null until a list is assigned.
        /// </summary>
        private string[] _SymbolFileLocations;
        private string _SymbolsCacheDirectory = Consts.DefaultSymbolsCacheDirectory;

        [Category("Microsoft Symbol Servers"),
        DisplayName("Enable Microsoft symbol servers"),
        Description("If True, Deleaker downloads symbols from Microsoft symbol servers if required")]
        public bool EnableMicrosoftSymbolServers
        {
            get { return _EnableMicrosoftSymbolServers; }
            set
            {
                if (_EnableMicrosoftSymbolServers != value)
                {
                    _EnableMicrosoftSymbolServers = value;
                    NotifyPropertyChanged("EnableMicrosoftSymbolServers");
                }
            }
        }

        [Category("Symbol File Locations"),
        DisplayName("Symbol file locations"),
        Description("If the enable symbol file locations option is True, Deleaker downloads symbols from this list of directories and URLs"),
        TypeConverter(typeof(StringArrayConverter))]
        public string[] SymbolFileLocations
        {
            // The setter compares array references, so changing an element in place raises no
            // PropertyChanged; only assigning a new array does.
            get { return _SymbolFileLocations; }
            set
            {
                if (_SymbolFileLocations != value)
                {
                    _SymbolFileLocations = value;
                    NotifyPropertyChanged("SymbolFileLocations");
                }
            }
        }

        [Category("Symbol File Locations"),
        DisplayName("Enable symbol file locations"),
        Description("If True, Deleaker downloads symbols from directories and URLs specified by symbol file locations option")]
        public bool EnableSymbolFileLocations
        {
            get { return _EnableSymbolFileLocations; }
            set
            {
                if (_EnableSymbolFileLocations != value)
                {
                    _EnableSymbolFileLocations = value;
                    NotifyPropertyChanged("EnableSymbolFileLocations");
                }
            }
        }

        [Category("General Settings"),
        DisplayName("Symbols cache directory"),
        Description("Deleaker stores downloaded symbols to this directory")]
        public string SymbolsCacheDirectory
        {
            get { return _SymbolsCacheDirectory; }
            set
            {
                // String comparison is by value, so assigning an equal string raises nothing.
                if (_SymbolsCacheDirectory != value)
                {
                    _SymbolsCacheDirectory = value;
                    NotifyPropertyChanged("SymbolsCacheDirectory");
                }
            }
        }

        /// <summary>
        /// Listeners match on the names passed here, so each one must equal its property's name.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            // Nothing is raised when there are no subscribers.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
