/*
 * A list view row for one stack entry of an allocation group, keeping the entry so the row can be
 * mapped back to it. The row text depends on registration. Registered users see the entry name and
 * its hex address. Others see the module name with a notice, or only the address when the module
 * name is empty. The source column shows "file, line N" when both are known, and a placeholder for
 * unregistered users.
 */
using System;
using System.Windows.Forms;
using DeleakerSDK;

namespace LanriTo.UI
{
  class StackEntryItem : ListViewItem
  {
    IDeAllocationGroup _allocationGroup;
    IDeStackEntry2 _stackEntry;
    StackControl _stackControl;
    ListView _listViewStack;

    public IDeStackEntry2 StackEntry
    {
      get
      {
        return (_stackEntry);
      }
    }

    public StackEntryItem(StackControl stackControl, ListView listViewStack, bool isRegistered, IDeAllocationGroup allocationGroup,
      IDeStackEntry2 stackEntry)
      : base()
    {
      _stackControl = stackControl;
      _listViewStack = listViewStack;
      _allocationGroup = allocationGroup;
      _stackEntry = stackEntry;
      if (isRegistered)
        Text = stackEntry.get_NameEx(true);
      else if (stackEntry.ModuleName.Length > 0)
        Text = stackEntry.ModuleName + "!(function name and line number are available in full version)";
      else
        Text = stackEntry.Address.ToString(_allocationGroup.Is32BitProcess ? "x8" : "x16");
      // The address is padded to 8 hex digits for 32-bit processes and to 16 otherwise.
      if (isRegistered)
        Text += " " + stackEntry.Address.ToString(_allocationGroup.Is32BitProcess ? "x8" : "x16");
      // A new item already has one subitem for its text, so adding one per column always makes
      // each column index valid.
      for (int i =  0; i < _listViewStack.Columns.Count; i++)
        SubItems.Add ("");
      if (-1 != _stackControl.columnHeaderSource.Index)
        SubItems[_stackControl.columnHeaderSource.Index].Text = isRegistered ? (-1 != _stackEntry.Line && !string.IsNullOrEmpty(_stackEntry.FileName) ? string.Format("{0}, line {1}", _stackEntry.FileName, _stackEntry.Line) : string.Empty) : ("<hidden in the demo version>");
    }

    public override string ToString()
    {
      return ListViewExtensions.ListViewItemToString(this);
    }
  }
}
