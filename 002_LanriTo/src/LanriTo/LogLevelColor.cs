using System.Drawing;
using DeleakerSDK;

namespace LanriTo
{
    public static class LogLevelColor
    {
        /// <summary>
        /// Errors are red and warnings dark orange; any other level keeps the default colour.
        /// </summary>
        public static Color GetColor(Color defaultColor, DeEnumLogLevel logLevel)
        {
            if (DeEnumLogLevel.LL_ERROR == logLevel)
                return Color.Red;
            if (DeEnumLogLevel.LL_WARNING == logLevel)
                return Color.DarkOrange;
            return defaultColor;
        }
    }
}
