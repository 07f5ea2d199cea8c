using System.Windows.Forms;
using LanriTo.SnapshotDb;

namespace LanriTo.UI
{
  /// <summary>
  /// One row of the object list: the object's size and process id.
  /// </summary>
  class ClrObjectItem : ListViewItem
  {
    ClrObject _clrObject;

    public ClrObject ClrObject
    {
      get { return _clrObject; }
    }

    public ClrObjectItem(ClrObject clrObject)
      : base(new string[] { clrObject.Size.ToString(), clrObject.Pid.ToString() })
    {
      _clrObject = clrObject;
    }
  }
}
