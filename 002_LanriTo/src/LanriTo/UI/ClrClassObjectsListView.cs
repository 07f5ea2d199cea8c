using System.Collections.Generic;
using System.Windows.Forms;
using LanriTo.SnapshotDb;

namespace LanriTo.UI
{
  /// <summary>
  /// The objects of one class, read whole on each Update and served in virtual mode.
  /// </summary>
  public class ClrClassObjectsListView : ListView
  {
    List<ClrObjectItem> _items = new List<ClrObjectItem>();

    public ClrClassObjectsListView()
    {
      Columns.Add("Size", 100);
      Columns.Add("Process Id", 72);
    }

    /// <summary>
    /// A null class empties the list.
    /// </summary>
    public void Update(Snapshot snapshot, ClrClass clrClass)
    {
      SelectedIndices.Clear();
      _items.Clear();
      if (clrClass != null)
      {
        using (ClrObjectReader reader = new ClrObjectReader(snapshot.SnapshotDbPath, snapshot.Id, clrClass.ClassId, ClrObjectSortMode.None, SortOrder.None))
        {
          foreach (ClrObject clrObject in reader)
            _items.Add(new ClrObjectItem(clrObject));
        }
      }
      VirtualListSize = _items.Count;
      Invalidate();
    }

    protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
    {
      e.Item = _items[e.ItemIndex];
    }
  }
}
