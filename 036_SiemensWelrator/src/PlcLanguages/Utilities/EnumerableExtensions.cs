using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Helpers the PLC languages call on any sequence.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>Runs the action on each item of the array, in order.</summary>
        public static void ForEach<T>(this T[] items, System.Action<T> action)
        {
            System.Array.ForEach(items, action);
        }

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
        /// The first item of each key (default equality of the keys), in their order.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> items, System.Func<T, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            foreach (T item in items)
            {
                if (seenKeys.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// The items that are not equal to <paramref name="excluded"/> (default equality), in their order; with null, the
        /// items that are not null.
        /// </summary>
        public static IEnumerable<T> Exclude<T>(this IEnumerable<T> items, T excluded)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            foreach (T item in items)
            {
                if (!comparer.Equals(item, excluded))
                {
                    yield return item;
                }
            }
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

        /// <summary>
        /// The items of the two sequences paired by position, as long as both have items.
        /// </summary>
        public static IEnumerable<System.Tuple<T1, T2>> PairWith<T1, T2>(this IEnumerable<T1> first, IEnumerable<T2> second)
        {
            using (IEnumerator<T1> firstItems = first.GetEnumerator())
            using (IEnumerator<T2> secondItems = second.GetEnumerator())
            {
                while (firstItems.MoveNext() && secondItems.MoveNext())
                {
                    yield return System.Tuple.Create(firstItems.Current, secondItems.Current);
                }
            }
        }

        /// <summary>
        /// The position of an item the list holds, counted from 0.
        /// </summary>
        public static int IndexOfExistingItem<T>(this IReadOnlyList<T> items, T item)
        {
            int index = items.IndexOf(item);
            if (index < 0)
            {
                throw new System.ArgumentException("The item is not in the list.", nameof(item));
            }
            return index;
        }
    }
}
