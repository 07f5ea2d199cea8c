using System;
using System.Runtime.InteropServices;

namespace LanriTo.Automation
{
    /// <summary>
    /// One class row of the .NET objects view. Reordering members or changing the GUID breaks
    /// already compiled COM clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("6902DA52-15FE-4604-A9A3-B317FCFBECAE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IClrObjectListItem
    {
        string get_ClassName();
        int get_Count();
        long get_TotalSize();
        int get_Pid();
    }
}
