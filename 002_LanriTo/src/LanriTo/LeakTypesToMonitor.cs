using System.Collections.Generic;
using System.Linq;

namespace LanriTo
{
    /// <summary>
    /// Either every leak type or the listed ones; two instances are equal when they select the
    /// same types.
    /// </summary>
    public class LeakTypesToMonitor
    {
        public bool AllLeakTypes { get; set; }
        public IEnumerable<LeakType> LeakTypes { get; set; } = new LeakType[0];

        public override bool Equals(object obj)
        {
            LeakTypesToMonitor other = obj as LeakTypesToMonitor;
            // Order and duplicates do not matter. When both select all types, LeakTypes is
            // ignored.
            return other != null && AllLeakTypes == other.AllLeakTypes
                && (AllLeakTypes || new HashSet<LeakType>(LeakTypes).SetEquals(other.LeakTypes));
        }

        public override int GetHashCode()
        {
            // Equal instances get equal hashes: {Memory, GDI, Memory} and {GDI, Memory} both give
            // 2.
            return AllLeakTypes ? 1 : LeakTypes.Distinct().Count();
        }

        public static bool operator ==(LeakTypesToMonitor a, LeakTypesToMonitor b)
        {
            // Two nulls are equal; a null and an instance are not.
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(LeakTypesToMonitor a, LeakTypesToMonitor b)
        {
            return !(a == b);
        }
    }
}
