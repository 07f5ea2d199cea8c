/*
 * Dual COM interface exposing one allocation entry's source file, hit count and line number to
 * late-bound and early-bound clients.
 */
using System;
using System.Runtime.InteropServices;

namespace LanriTo.Automation
{
    [ComVisible(true)]
    [Guid("9F7BA049-1865-4195-8AA1-E30A6CAACDEF")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAllocationListItem
    {
        string get_SourceFile();
        int get_HitCount();
        int get_LineNumber();
    }
}
