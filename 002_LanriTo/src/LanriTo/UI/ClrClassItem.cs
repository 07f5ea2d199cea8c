using System.Windows.Forms;
using LanriTo.SnapshotDb;

namespace LanriTo.UI
{
  /// <summary>
  /// One row of the class list: name, object count, total size and process id, in the owner's
  /// columns. A class row shows nothing that the demo version hides.
  /// </summary>
  class ClrClassItem : ListViewItem, Automation.IClrObjectListItem
  {
    ClrClass _clrClass;
    Snapshot _snapshot;

    public ClrClass ClrClass
    {
      get { return _clrClass; }
    }

    public Snapshot Snapshot
    {
      get { return _snapshot; }
    }

    public ClrClassItem(bool isRegistered, ClrObjectsControl owner, ListView list, ClrClass cls)
    {
      _clrClass = cls;
      _snapshot = owner.Snapshot;
      for (int i = 1; i < list.Columns.Count; i++)
        SubItems.Add("");
      SubItems[owner.columnHeaderClassName.Index].Text = cls.ClassName;
      SubItems[owner.columnHeaderCount.Index].Text = cls.Count.ToString();
      SubItems[owner.columnHeaderTotalSize.Index].Text = cls.TotalSize.ToString();
      SubItems[owner.columnHeaderPid.Index].Text = cls.Pid.ToString();
    }

    public string get_ClassName() { return _clrClass.ClassName; }
    public int get_Count() { return _clrClass.Count; }
    public long get_TotalSize() { return _clrClass.TotalSize; }
    public int get_Pid() { return _clrClass.Pid; }
  }
}
