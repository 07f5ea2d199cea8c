namespace LanriTo.UI
{
  /// <summary>
  /// The class list of ClrAllocationsControl: ClrObjectsControl, whose list is a ClrClassesListView.
  /// </summary>
  public class ClrClassesControl : ClrObjectsControl
  {
    public ClrClassesListView ClrClassesListView
    {
      get { return listViewObjects; }
    }
  }
}
