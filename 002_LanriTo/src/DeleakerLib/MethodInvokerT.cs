namespace DeleakerLib
{
    /// <summary>
    /// A MethodInvoker that returns a value, for Control.Invoke.
    /// </summary>
    public delegate T MethodInvokerT<T>();
}
