using System;
using System.Runtime.InteropServices;

namespace LanriTo.Automation
{
    /// <summary>
    /// Changing the GUID or the member order breaks compiled COM clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("760156B7-3520-4C31-8D41-05FB6F094C1C")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAllocationsControl
    {
        IAllocationsList get_AllocationsList();
    }
}
