/*
 * Keeps values in insertion order in a list, while a dictionary maps each key to its list index.
 * Items can therefore be found by key and enumerated in the order they were added. Both
 * collections are created on first use with the initial size, so SetInitialSize has an effect only
 * before that.
 */
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal class OrderedKeyDictionary<TKey, T> : IHybridDictionary<TKey, T>
    {
        private int m_InitialSize = 6;
        private IList<T> m_List;
        private IDictionary<TKey, int> m_LookupDict;

        private IList<T> Items
        {
            get { return m_List ?? (m_List = new List<T>(m_InitialSize)); }
        }

        private IDictionary<TKey, int> LookupDict
        {
            get { return m_LookupDict ?? (m_LookupDict = new Dictionary<TKey, int>(m_InitialSize)); }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public void SetInitialSize(int initialSize)
        {
            m_InitialSize = initialSize;
        }

        /// <summary>
        /// The first value for a key is kept: a duplicate key leaves the existing value in place
        /// and returns false. The new item's index is Count - 1 after the list add, so the first
        /// item gets index 0.
        /// </summary>
        public bool Add(TKey key, T value)
        {
            if (!(LookupDict.ContainsKey(key)))
            {
                Items.Add(value);
                LookupDict.Add(key, Items.Count - 1);
                return true;
            }
            return false;
        }

        public bool ContainsKey(TKey key)
        {
            // Checks the field first, so a query on an empty instance does not create the
            // dictionary.
            return m_LookupDict != null && LookupDict.ContainsKey(key);
        }

        /// <summary>
        /// Returns default(T) while nothing has been added; once there are entries, a missing key
        /// throws KeyNotFoundException.
        /// </summary>
        public T this[TKey key] => m_LookupDict != null && m_LookupDict.Count > 0 ? Items[m_LookupDict[key]] : default(T);

        /// <summary>
        /// An unknown identifier throws FunctionalSignatureCalculationException instead of
        /// returning a marker value.
        /// </summary>
        public int GetPosition(TKey identifier)
        {
            if (ContainsKey(identifier))
            {
                return LookupDict[identifier];
            }
            throw new FunctionalSignatureCalculationException(string.Format("The current container doesn´t contain an element with the identifier '{0}'", identifier));
        }

        /// <summary>
        /// Reading Keys creates the dictionary if it does not exist yet.
        /// </summary>
        public IEnumerable<TKey> Keys => LookupDict.Keys;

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
