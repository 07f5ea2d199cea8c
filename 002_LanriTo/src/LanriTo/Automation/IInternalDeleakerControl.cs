using System.Runtime.InteropServices;

namespace LanriTo.Automation
{
    /// <summary>
    /// The control as the Visual Studio package hands it to automation clients: IDeleakerControl's
    /// members, declared again because a COM interface does not inherit them.
    /// </summary>
    [ComVisible(true)]
    [Guid("6B0E7C1A-3F0D-4C51-9D0A-2B6A7C1F4E21")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IInternalDeleakerControl
    {
        object get_Property(string page, string name);
        void put_Property(string page, string name, object value);
        long MakeSnapshot();
        void RemoveSnapshots();
        bool IsSnapshotAvailable();
        IAllocationsControl get_AllocationsControl();
        IClrObjectsControl get_ClrObjectsControl();
    }
}
