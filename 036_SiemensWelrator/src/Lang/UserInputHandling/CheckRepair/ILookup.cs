using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    /// <summary>
    /// Represents a collection of keys and values.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public interface ILookup<TKey, TValue> : IEnumerable<KeyValuePair<TKey, IList<TValue>>>
    {
        /// <summary>
        /// Returns all values stored under one key.
        /// </summary>
        IEnumerable<TValue> this[TKey key] { get; }

        /// <summary>
        /// Determines whether a specified key is in the ILookup<TKey, TElement>.
        /// </summary>
        /// <param name="key">The key to search for.</param>
        /// <returns>true if key is in the ILookup<TKey, TElement>; otherwise, false.</returns>
        bool ContainsKey(TKey key);
    }
}
