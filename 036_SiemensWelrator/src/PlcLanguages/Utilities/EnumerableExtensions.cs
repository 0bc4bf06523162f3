using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Helpers the PLC languages call on any sequence.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The position of the first item equal to <paramref name="item"/> (default equality), counted from 0; -1 when no
        /// item is equal to it.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            int index = 0;
            foreach (T current in items)
            {
                if (comparer.Equals(current, item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// The items that are not null, in their order.
        /// </summary>
        public static IEnumerable<T> ExcludeNull<T>(this IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                if (item != null)
                {
                    yield return item;
                }
            }
        }
    }
}
