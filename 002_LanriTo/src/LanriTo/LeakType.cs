namespace LanriTo
{
    public enum LeakType
    {
        /// <summary>
        /// Member order sets the values, 0 for Memory through 11 for Atom.
        /// </summary>
        Memory,
        GDI,
        User32,
        Handles,
        FileView,
        ActCtxCookie,
        Fiber,
        CriticalSection,
        EnvironmentString,
        FlsSlot,
        TlsSlot,
        Atom
    }
}
