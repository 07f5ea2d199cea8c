using System;

namespace LanriTo
{
    /// <summary>
    /// Runs the code of a using block under the given DPI awareness of the thread and restores the
    /// previous one at its end. Does nothing where the platform has no such call.
    /// </summary>
    public sealed class DpiScope : IDisposable
    {
        private IntPtr _previous = IntPtr.Zero;

        public DpiScope(WinApi.DPI_AWARENESS_CONTEXT context)
        {
            try
            {
                _previous = WinApi.SetThreadDpiAwarenessContext(new IntPtr((int)context));
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
            }
        }

        public void Dispose()
        {
            if (_previous != IntPtr.Zero)
                WinApi.SetThreadDpiAwarenessContext(_previous);
        }
    }
}
