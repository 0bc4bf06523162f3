using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    /// <summary>
    /// A hybrid dictionary implementation which maintains the data in the order the components are added.
    /// So the iteration order will be the insertion order and not based on the component key.
    /// Internally it uses an IList for the data and in addition an IDictionary with the mapping between component key + the list position.
    /// Both data structures are created lazily on first use.
    /// </summary>
    /// <typeparam name="TKey">Type of the component key</typeparam>
    /// <typeparam name="T">Type of the component</typeparam>
    internal class OrderedKeyDictionary<TKey, T> : IHybridDictionary<TKey, T>
    {
        private IList<T> m_List;
        private IDictionary<TKey, int> m_LookupDict;

        /// <summary>
        /// SetInitialSize only has an effect if it is called before the first Add or read, because
        /// the collections are allocated on first use.
        /// </summary>
        private int m_InitialSize = 6;

        private IList<T> Items => m_List ?? (m_List = new List<T>(m_InitialSize));

        private IDictionary<TKey, int> LookupDict => m_LookupDict ?? (m_LookupDict = new Dictionary<TKey, int>(m_InitialSize));

        public int Count => Items.Count;

        public void SetInitialSize(int initialSize)
        {
            m_InitialSize = initialSize;
        }

        /// <summary>
        /// A duplicate key is rejected with false and leaves the collection unchanged. The stored
        /// index is the position in insertion order, counting from zero.
        /// </summary>
        public bool Add(TKey key, T value)
        {
            if (LookupDict.ContainsKey(key))
            {
                return false;
            }
            
            Items.Add(value);
            LookupDict.Add(key, Items.Count - 1);
            return true;
        }

        public bool ContainsKey(TKey key)
        {
            // Checks the field first, so a query does not create the lookup dictionary.
            return m_LookupDict != null && LookupDict.ContainsKey(key);
        }


        /// <summary>
        /// Returns default(T) while the collection is empty. An unknown key in a non-empty
        /// collection throws KeyNotFoundException.
        /// </summary>
        public T this[TKey key] =>
            m_List != null ? Items[m_LookupDict[key]] : default(T);

        /// <summary>
        /// Position is the zero-based insertion index. For example, the third key added returns 2.
        /// An unknown key throws.
        /// </summary>
        public int GetPosition(TKey identifier)
        {
            if (ContainsKey(identifier))
            {
                return LookupDict[identifier];
            }

            throw new FunctionalSignatureCalculationException($"The current container doesn´t contain an element with the identifier '{identifier}'");
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }
}
