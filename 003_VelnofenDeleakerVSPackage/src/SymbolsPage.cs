/*
 * A Visual Studio options page that shows four symbol-lookup settings in the property grid,
 * grouped and labelled by the Category, DisplayName and Description attributes. Each setter stores
 * a new value only when it differs from the current one, then raises PropertyChanged through
 * NotifyPropertyChanged, so listeners get one event per real change. The cache directory starts
 * from a shared constant, symbol file locations start enabled, and the Microsoft server option
 * starts disabled.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;
using LanriTo;

namespace Velnofen.DeleakerVSPackage
{
    /// <summary>
    /// The fixed GUID gives the page a stable COM identity, and the auto-dual class interface
    /// exposes its public members through COM.
    /// </summary>
    [Guid("80C9756B-3F92-4027-A24B-FEA77AE65785")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(false)]
    public class SymbolsPage : DialogPage, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts true, while the Microsoft servers flag below keeps the bool default of false.
        /// </summary>
        private bool _EnableSymbolFileLocations = true;
        private bool _EnableMicrosoftSymbolServers;
        [Category("Microsoft Symbol Servers"),
        DisplayName("Enable Microsoft symbol servers"),
        Description("If True, Deleaker downloads symbols from Microsoft symbol servers if required")]
        public bool EnableMicrosoftSymbolServers
        {
            get
            {
                return _EnableMicrosoftSymbolServers;
            }
            set
            {
                if (_EnableMicrosoftSymbolServers != value)
                {
                    _EnableMicrosoftSymbolServers = value;
                    NotifyPropertyChanged("EnableMicrosoftSymbolServers");
                }
            }
        }

        /// <summary>
        /// Stays null until something assigns a list.
        /// </summary>
        private string[] _SymbolFileLocations;
        [Category("Symbol File Locations"),
        DisplayName("Symbol file locations"),
        Description("If the enable symbol file locations option is True, Deleaker downloads symbols from this list of directories and URLs"),
        TypeConverter(typeof(StringArrayConverter))]
        public string[] SymbolFileLocations
        {
            get
            {
                return _SymbolFileLocations;
            }
            set
            {
                // This compares array references, not contents: assigning a new array with the
                // same entries still raises the event, while editing the current array in place
                // raises nothing.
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
            get
            {
                return _EnableSymbolFileLocations;
            }
            set
            {
                if (_EnableSymbolFileLocations != value)
                {
                    _EnableSymbolFileLocations = value;
                    NotifyPropertyChanged("EnableSymbolFileLocations");
                }
            }
        }

        private string _SymbolsCacheDirectory;
        [Category("General Settings"),
        DisplayName("Symbols cache directory"),
        Description("Deleaker stores downloaded symbols to this directory")]
        public string SymbolsCacheDirectory
        {
            get
            {
                return _SymbolsCacheDirectory;
            }
            set
            {
                // String inequality compares by value, so assigning an equal path raises no event.
                if (_SymbolsCacheDirectory != value)
                {
                    _SymbolsCacheDirectory = value;
                    NotifyPropertyChanged("SymbolsCacheDirectory");
                }
            }
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and the check skips raising it.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public SymbolsPage()
        {
            // The constructor writes the field directly, so no PropertyChanged event fires while
            // the page is being built.
            _SymbolsCacheDirectory = Consts.DefaultSymbolsCacheDirectory; //default value
        }
    }
}
