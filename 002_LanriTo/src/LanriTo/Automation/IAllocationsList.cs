using System;
using System.Runtime.InteropServices;

namespace LanriTo.Automation
{
    /// <summary>
    /// The rows of the Leaks view as they are shown, filtered and sorted. Changing the GUID or the
    /// member order breaks compiled COM clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("A2B94CE7-8C45-454F-BB52-1014596F4D25")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAllocationsList
    {
        int get_Count();
        IAllocationListItem get_Item(int index);
    }
}
