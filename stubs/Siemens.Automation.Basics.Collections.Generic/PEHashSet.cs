// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic class PEHashSet, as the PLC languages name it:
// a hash set (the callers add, look up and enumerate as on HashSet).
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections.Generic
{
    public class PEHashSet<T> : HashSet<T>
    {
        public PEHashSet()
        {
        }

        public PEHashSet(int capacity) : base(capacity)
        {
        }

        public PEHashSet(IEqualityComparer<T> comparer) : base(comparer)
        {
        }

        /// <summary>The items, in an array.</summary>
        public T[] ToArray()
        {
            var items = new T[Count];
            CopyTo(items);
            return items;
        }
    }
}
