using System;
using System.Runtime.InteropServices;

namespace LanriTo
{
    /// <summary>
    /// The negative values are the pseudo-handles Windows defines; they go to
    /// SetThreadDpiAwarenessContext cast to IntPtr.
    /// </summary>
    public static class WinApi
    {
        public enum DPI_AWARENESS_CONTEXT
        {
            DPI_AWARENESS_CONTEXT_UNAWARE = -1,
            DPI_AWARENESS_CONTEXT_SYSTEM_AWARE = -2,
            DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE = -3,
            DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2 = -4
        }

        [DllImport("user32.dll")]
        public static extern IntPtr SetThreadDpiAwarenessContext(IntPtr dpiContext);
    }
}
