using System.Windows.Forms;
using LanriTo.Automation;
namespace LanriTo.UI
{
    /// <summary>
    /// Exposes one ClrObjectsControl through both interfaces by forwarding count and item lookups
    /// to its IClrObjectsList_ methods.
    /// </summary>
    class ClrObjectsControlComWrapper : IClrObjectsControl, IClrObjectsList
    {
        private ClrObjectsControl _clrObjectsControl;

        internal ClrObjectsControlComWrapper(ClrObjectsControl clrObjectsControl)
        {
            _clrObjectsControl = clrObjectsControl;
        }

        public int get_Count()
        {
            return _clrObjectsControl.IClrObjectsList_get_Count();
        }

        public IClrObjectListItem get_Item(int index)
        {
            return _clrObjectsControl.IClrObjectsList_get_Item(index);
        }

        /// <summary>
        /// Returns the wrapper itself, which also implements IClrObjectsList, so the list reads
        /// from the same control.
        /// </summary>
        public IClrObjectsList get_ClrObjectsList()
        {
            return this;
        }
    }
}
