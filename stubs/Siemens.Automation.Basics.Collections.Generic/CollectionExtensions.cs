// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic collection extensions, as the PLC
// languages call them: taking the last item off a list, the items that only one of two sequences holds.
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.Basics.Collections.Generic
{
    public static class CollectionExtensions
    {
        /// <summary>Removes the last item of the list and returns it.</summary>
        public static T Pop<T>(this IList<T> list)
        {
            T last = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return last;
        }

        /// <summary>The items of each sequence that the other does not hold (by the comparer): the first's, then the second's.</summary>
        public static IEnumerable<T> SymmetricDifference<T>(this IEnumerable<T> first, IEnumerable<T> second, IEqualityComparer<T> comparer)
        {
            return first.Except(second, comparer).Concat(second.Except(first, comparer));
        }
    }
}
