/*
 * COM-visible dual interface for getting and setting values keyed by page and name, taking and
 * clearing snapshots, and reaching allocation and CLR-object sub-controls.
 */
using System;
using System.Runtime.InteropServices;

namespace LanriTo.Automation {
  /// <summary>
  /// Dual lets COM clients call these members both through IDispatch late binding and through the
  /// vtable.
  /// </summary>
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  [Guid("C98F420A-5D5C-4DD8-AC9F-BEF755C96D1A")]
  [ComVisible(true)]
  public interface IDeleakerControl {
    object get_Property(string page, string name);

    void put_Property(string page, string name, object value);

    long MakeSnapshot();

    void RemoveSnapshots();

    bool IsSnapshotAvailable();

    IAllocationsControl get_AllocationsControl();

    IClrObjectsControl get_ClrObjectsControl();
  }
}
