namespace LanriTo.UI
{
    /// <summary>
    /// Implemented by list rows that can report a module name.
    /// </summary>
    public interface IListViewItemWithModuleName
    {
        string GetModuleName();
    }
}
