using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Collection helpers the PLC languages call on any <see cref="ICollection{T}"/>, also on sets and
    /// dictionaries that have no AddRange of their own.
    /// </summary>
    public static class Collections
    {
        /// <summary>
        /// Adds the items one by one, in their order, through the target's own Add (a set keeps one of each).
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// The value of the key; <paramref name="defaultValue"/> where the dictionary holds no such key.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
