/*
 * Dual COM interface giving COM clients a count and indexed access to IClrObjectListItem entries.
 */
using System;
using System.Runtime.InteropServices;

namespace LanriTo.Automation
{
    [ComVisible(true)]
    [Guid("00AAB634-B4A0-4EBD-9887-C56A2B15AD2E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IClrObjectsList
    {
        int get_Count();
        IClrObjectListItem get_Item(int index);
    }
}
