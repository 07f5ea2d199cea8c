using System.Runtime.InteropServices;

namespace LanriTo.Automation
{
    /// <summary>
    /// The control as the Visual Studio package hands it to automation clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("6B0E7C1A-3F0D-4C51-9D0A-2B6A7C1F4E21")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IInternalDeleakerControl
    {
    }
}
