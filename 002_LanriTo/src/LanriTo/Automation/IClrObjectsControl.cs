using System;
using System.Runtime.InteropServices;

namespace LanriTo.Automation
{
    /// <summary>
    /// The .NET objects view as scripts see it. Reordering members or changing the GUID breaks
    /// already compiled COM clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("F8B35709-E5DB-43CD-ADE7-C8AECACA16D7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IClrObjectsControl
    {
        IClrObjectsList get_ClrObjectsList();
    }
}
