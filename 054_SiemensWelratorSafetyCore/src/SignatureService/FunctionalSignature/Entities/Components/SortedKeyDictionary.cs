using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    // IHybridDictionary<TKey, TElem> is built from IHybridDictionary.cs (the fuller copy, with all members of this one).

    /// <summary>
    /// Ordered Key Dictionary class. This class is used
    /// whenever order independent algorithm can be applied. In other words collections using instances of
    /// this class have guaranteed sorted ordering achieved by the comparer given in the constructor.
    /// </summary>
    /// <typeparam name="TKey">Key Value Type. Needs to be specified depending on the elements in the collection.</typeparam>
    /// <typeparam name="T">Type of the contained collections.</typeparam>
    internal class SortedKeyDictionary<TKey, T> : IHybridDictionary<TKey, T>
    {
        /// <summary>
        /// Construct key dictionary with default key sorting.
        /// (i.e. The default Comparer for the type specified by the generic argument.)
        /// </summary>
        public SortedKeyDictionary()
        {
            // Without a comparer argument, keys sort by Comparer<TKey>.Default, which fixes the
            // enumeration order used in signatures.
            m_Comparer = Comparer<TKey>.Default;
        }

        /// <summary>
        /// Construct key dictionary with specific key sorting.
        /// </summary>
        /// <param name="comparer">The IComparer implementation to Use when comparing keys, or null to use the default comparer</param>
        public SortedKeyDictionary(IComparer<TKey> comparer)
        {
            // A null comparer is accepted; SortedList then uses the default comparer.
            m_Comparer = comparer;
        }

        /// <summary>Internal container.</summary>
        private SortedList<TKey, T> m_List;
        /// <summary>Comparer used sort the container elements.</summary>
        private readonly IComparer<TKey> m_Comparer;
        /// <summary>Size that the container preallocates.</summary>
        private int m_InitialSize = 6;

        /// <summary>
        /// returns the internal container no matter if it was initialized before.
        /// </summary>
        private IDictionary<TKey, T> List => m_List ?? (m_List = new SortedList<TKey, T>(m_InitialSize, m_Comparer));

        /// <summary>
        /// Can be used to configure the initial size of the collection to prevent costly reallocations.
        /// </summary>
        /// <param name="initialSize">configures the preallocation size in the inner collection implementation</param>
        public void SetInitialSize(int initialSize)
        {
            // Must be called before any access that creates the list, or the value is ignored.
            m_InitialSize = initialSize;
        }

        /// <inheritdoc/>
        public int Count => List.Count;

        /// <inheritdoc/>
        public bool Add(TKey key, T value)
        {
            // Duplicate keys are rejected quietly: the first value stays and false is returned,
            // where SortedList.Add would throw.
            if (!List.ContainsKey(key))
            {
                List.Add(key, value);
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public bool ContainsKey(TKey key)
            => List.ContainsKey(key);

        /// <inheritdoc/>
        public T this[TKey key] => List[key];

        /// <summary>
        /// Get the Index of an element in the list by a given key.
        /// </summary>
        /// <param name="key">An identifier that specifies an piece of functional signature information.</param>
        /// <returns>Returns the index of the specified key.</returns>
        /// <exception cref="FunctionalSignatureCalculationException">key was not found.</exception>
        public int GetPosition(TKey key)
        {
            // The m_List null check keeps a lookup on an unused dictionary from allocating; in
            // that case the method throws as well.
            if (m_List != null && ContainsKey(key))
            {
                // The index follows comparer order, e.g. keys 5, 2 and 9 give 9 the position 2.
                return m_List.IndexOfKey(key);
            }

            // A missing key always throws instead of returning -1, so a position is never silently
            // invalid.
            throw new FunctionalSignatureCalculationException($"The current container doesn´t contain an element with the identifier '{key}'");
        }

        public IEnumerable<TKey> Keys => List.Keys;

        #region IEnumerable Members

        /// <inheritdoc/>
        public IEnumerator<T> GetEnumerator()
            => List.Values.GetEnumerator();

        /// <inheritdoc/>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => List.Values.GetEnumerator();

        #endregion IEnumerable Members
    }
}
