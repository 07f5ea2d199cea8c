using System.Runtime.InteropServices;

namespace LanriTo.Automation
{
    /// <summary>
    /// What the Visual Studio package publishes to automation clients: the way to its control.
    /// </summary>
    [ComVisible(true)]
    [Guid("2F7C5B3E-8A41-4D0B-9C6E-5D1A3B7F0E92")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDeleakerControlHost
    {
        IInternalDeleakerControl GetControl();
    }
}
