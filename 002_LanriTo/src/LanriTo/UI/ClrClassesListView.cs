using System.Windows.Forms;

namespace LanriTo.UI
{
  /// <summary>
  /// The virtual class list of ClrObjectsControl; its items are ClrClassItem.
  /// </summary>
  public class ClrClassesListView : ListView
  {
  }
}
