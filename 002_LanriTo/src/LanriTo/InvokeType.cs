namespace LanriTo
{
    public enum InvokeType
    {
        /// <summary>
        /// As the first member, Synchronous is the default value, 0.
        /// </summary>
        Synchronous,
        Asynchronous
    }
}
