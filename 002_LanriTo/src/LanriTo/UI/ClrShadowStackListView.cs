using System.Windows.Forms;
using LanriTo.SnapshotDb;

namespace LanriTo.UI
{
  /// <summary>
  /// The shadow stack of one object, one function signature a row, in the order stored.
  /// </summary>
  public class ClrShadowStackListView : ListView
  {
    /// <summary>
    /// The snapshot the objects come from; set by ClrAllocationsControl.UpdateView.
    /// </summary>
    internal Snapshot Snapshot;

    public ClrShadowStackListView()
    {
      Columns.Add("Function", 500);
    }

    /// <summary>
    /// A null object empties the list.
    /// </summary>
    public void Update(ClrObject clrObject)
    {
      Items.Clear();
      if (clrObject == null)
        return;
      using (ClrShadowStackEntryReader reader = new ClrShadowStackEntryReader(Snapshot.SnapshotDbPath, Snapshot.Id, clrObject.ShadowStackId))
      {
        foreach (ClrShadowStackEntry entry in reader)
          Items.Add(entry.FunctionSignature);
      }
    }
  }
}
