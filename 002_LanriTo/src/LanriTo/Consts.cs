using System;
using System.IO;
using DeleakerSDK;

namespace LanriTo
{
    public static class Consts
    {
        public const string DeleakerStandaloneSettingsPropsRegistryKey = @"Software\Deleaker\Standalone\Properties\Settings";
        public const string DeleakerStandaloneExceptionsPropsRegistryKey = @"Software\Deleaker\Standalone\Properties\Exceptions";
        public const string DeleakerStandaloneSymbolsPropsRegistryKey = @"Software\Deleaker\Standalone\Properties\Symbols";

        public const string HomePage = "https://www.deleaker.com/";
        public const string OrderPage = "https://www.deleaker.com/order.html";

        /// <summary>
        /// Per user, under the local application data folder; nothing here creates the folders.
        /// </summary>
        static readonly string DataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Deleaker");
        public static readonly string DefaultLogDirectory = Path.Combine(DataDirectory, "Logs");
        public static readonly string DefaultWorkingDirectory = Path.Combine(DataDirectory, "WorkingDirectory");
        public static readonly string DefaultSymbolsCacheDirectory = Path.Combine(DataDirectory, "Symbols");

        /// <summary>
        /// A new instance on every read, so a caller may change it without changing the default.
        /// </summary>
        public static LanriTo.LeakTypesToMonitor DefaultLeakTypesToMonitor
        {
            get { return new LeakTypesToMonitor { AllLeakTypes = true }; }
        }

        /// <summary>
        /// Read from the engine when Consts is first initialised; if that call throws, every static
        /// readonly member here throws TypeInitializationException, while the const strings do not.
        /// </summary>
        public static readonly int DefaultMaxStackDepth = Api.DeleakerSDK_GetDefaultMaxStackDepth();
    }
}
