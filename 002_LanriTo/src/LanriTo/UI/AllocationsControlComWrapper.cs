using LanriTo.Automation;

namespace LanriTo.UI
{
    /// <summary>
    /// Count and item requests pass straight to the allocations control.
    /// </summary>
    class AllocationsControlComWrapper : IAllocationsControl, IAllocationsList
    {
        private AllocationsControl _allocationsControl;

        internal AllocationsControlComWrapper(AllocationsControl allocationsControl)
        {
            _allocationsControl = allocationsControl;
        }

        public int get_Count()
        {
            return _allocationsControl.IAllocationsList_get_Count();
        }

        public IAllocationListItem get_Item(int index)
        {
            return _allocationsControl.IAllocationsList_get_Item(index);
        }

        public IAllocationsList get_AllocationsList()
        {
            // This object also implements IAllocationsList, so the control serves as its own list.
            return this;
        }
    }
}
