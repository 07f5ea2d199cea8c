namespace LanriTo
{
    public static class SymTypeHelper
    {
        /// <summary>
        /// The symbol status is a DbgHelp SYM_TYPE value.
        /// </summary>
        public static string SymTypeToString(int symbolStatus)
        {
            switch (symbolStatus)
            {
                case 0: return "No symbols loaded";
                case 1: return "COFF symbols loaded";
                case 2: return "CodeView symbols loaded";
                case 3: return "Symbols loaded";
                case 4: return "Export symbols loaded";
                case 5: return "Symbol loading deferred";
                case 6: return ".sym symbols loaded";
                case 7: return "DIA symbols loaded";
                case 8: return "Virtual symbols";
                // Any value outside 0 to 8 gives "Unknown" rather than an exception.
                default: return "Unknown";
            }
        }
    }
}
