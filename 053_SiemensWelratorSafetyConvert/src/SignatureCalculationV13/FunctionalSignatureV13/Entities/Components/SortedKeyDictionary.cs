using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    /// <summary>
    /// A hybrid dictionary implementation which sorts the insertion order by the underlying component key.
    /// Internally it wraps the <see cref="SortedList{TKey,TValue}"/>, which does sorting of the internal data structures based on the key after each insertion.
    /// </summary>
    /// <typeparam name="TKey">Type of the component key</typeparam>
    /// <typeparam name="T">Type of the component</typeparam>
    internal class SortedKeyDictionary<TKey, T> : IHybridDictionary<TKey, T>
    {
        /// <summary>
        /// The initial size applies only before the first access, because the SortedList is
        /// allocated on that access.
        /// </summary>
        private int m_InitialSize = 6;
        private SortedList<TKey, T> m_List;
        private IDictionary<TKey, T> List => m_List ?? (m_List = new SortedList<TKey, T>(m_InitialSize));

        public void SetInitialSize(int initialSize)
        {
            m_InitialSize = initialSize;
        }

        public int Count => List.Count;

        public bool Add(TKey key, T value)
        {
            if (List.ContainsKey(key))
            {
                return false;
            }
            
            List.Add(key, value);
            return true;
        }

        public bool ContainsKey(TKey key)
        {
            return List.ContainsKey(key);
        }
        
        /// <summary>
        /// An unknown key throws KeyNotFoundException, as the SortedList indexer does.
        /// </summary>
        public T this[TKey key] => List[key];

        /// <summary>
        /// Position is the zero-based index in key-sorted order. It changes when a smaller key is
        /// inserted later. Unknown keys throw.
        /// </summary>
        public int GetPosition(TKey key)
        {
            if (m_List != null && ContainsKey(key))
            {
                return m_List.IndexOfKey(key);
            }
            
            throw new FunctionalSignatureCalculationException($"The current container doesn´t contain an element with the identifier '{key}'");
        }

        public IEnumerator<T> GetEnumerator()
        {
            return List.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return List.Values.GetEnumerator();
        }
    }
}
