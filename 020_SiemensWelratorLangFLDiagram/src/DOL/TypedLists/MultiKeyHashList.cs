using System;
using System.Collections.Generic;
using System.Collections;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
    /// <summary>
    /// Keeps each value once in insertion order and maps every key the value provides to that
    /// value's position, so several keys lead to the same value.
    /// </summary>
    internal class MultiKeyHashList<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
        where TKey : IComparable
        where TValue : IMultiKeyProvider<TKey>, new()
    {
        #region Variables
        private IFLDList<TValue> m_Values = TypedVector<TValue>.Create();
        /// <summary>
        /// Maps each key to an index into m_Values. Any removal from m_Values shifts later indices,
        /// so the map must be rebuilt after it.
        /// </summary>
        private Dictionary<TKey, Int32> m_KeyHashtable = new Dictionary<TKey, Int32>(); 
        #endregion

        #region Properties

        public bool TryGetValue(TKey key, out TValue value)
        {
            value = default(TValue);
            // A null key throws here, while Get leaves the check to Dictionary.
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            int valIndex;
            // Found key
            if (m_KeyHashtable.TryGetValue(key, out valIndex))
            {
                value = m_Values[valIndex];
                return true;
            }
            return false;
        }
        
        public TValue this[TKey key] { get => Get(key); }

        public override string ToString()
        {
            return
                "" +
                "Value count: " + m_Values.Count.ToString() +
                ",Key count: " + m_KeyHashtable.Count.ToString() +
                ", {" + GetType().ToString() + "}";
        }



        /// <summary>
        /// Count of keys
        /// </summary>
        public Int32 CountKeys { get { return m_KeyHashtable.Count; } }

        /// <summary>
        /// Count of values
        /// </summary>
        public Int32 CountValues { get { return m_Values.Count; } }

        /// <summary>
        /// All values as a single array. Vector is converted.
        /// </summary>
        public TValue[] Values { get { return m_Values.ToArray(); } }

        /// <summary>
        /// All keys as a single vector. Vector will be created.
        /// </summary>
        public TKey[] Keys
        {
            get
            {
                List<TKey> tmpKeys = new List<TKey>(m_KeyHashtable.Count);
                foreach (KeyValuePair<TKey, int> i in m_KeyHashtable)
                {
                    tmpKeys.Add(i.Key);
                }
                return tmpKeys.ToArray();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add value and its keys to the collection. The change will be committed immediatly, i.e. the vector will be rehashed.
        /// </summary>
        /// <param name="element">Value.</param>
        /// <returns>True if successful.</returns>
        public bool Add(TValue element)
        {
            // For a value type, the null check is skipped because the element can never be null.
            if (!typeof(TValue).IsValueType && element == null)
            {
                throw new ArgumentNullException("element");
            }
            // A value already present is not stored again; the map is only rebuilt from the
            // current keys of the stored values.
            if (m_Values.Contains(element))
            {
                Rehash();
            }
            else
            {
                TKey[] tmpKeys = element.GetKeys();
                if (tmpKeys == null || tmpKeys.Length == 0)
                {
                    throw new ArgumentException("The element does not provide a key!", "element");
                }
                // Add the value to the value collection
                Int32 index = m_Values.Add(element);
                // Add the keys:
                try
                {
                    foreach (TKey key in tmpKeys)
                    {
                        // A key already held by another value makes Dictionary.Add throw; the keys
                        // added so far and the element are then taken back before rethrowing.
                        m_KeyHashtable.Add(key, index);
                    }
                }
                catch (ArgumentException)
                {
                    foreach (TKey key in tmpKeys)
                    {
                        int mapped;
                        if (key != null && m_KeyHashtable.TryGetValue(key, out mapped) && mapped == index)
                        {
                            m_KeyHashtable.Remove(key);
                        }
                    }
                    m_Values.Remove(element);
                    throw;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets a value in the hash list with the given key.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>The value stored with the given key, or default(TValue) if the key is not found.</returns>
        public TValue Get(TKey key)
        {
            TValue returnValue;
            returnValue = default(TValue);
            int index;
            // Check if key exists
            if (m_KeyHashtable.TryGetValue(key, out index))
            {
                returnValue = m_Values[index];
            }
            return returnValue;
        }

        /// <summary>
        /// Deletes the value with the given key and all its corresponding keys.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>True if value was deleted.</returns>
        public bool Delete(TKey key)
        {
            return Delete(key, false);
        }

        /// <summary>
        /// Deletes the value with the given key. If force is true, the value is deleted with all bounded keys. Other keys will be removed too.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="force">If true, the value gets deleted with all bound keys.</param>
        /// <returns>True if value was deleted.</returns>
        public bool Delete(TKey key, bool force)
        {
            int index;
            // An unknown key changes nothing, yet the method still returns true.
            if (m_KeyHashtable.TryGetValue(key, out index))
            {
                TValue value = m_Values[index];
                TKey[] corrKeys = value.GetKeys();
                List<TKey> tmpDelKeys = new List<TKey>();
                foreach (TKey k in corrKeys)
                {
                    // GetKeys normally includes the key that was looked up, so without force this
                    // always throws, and only force lets a key be deleted.
                    if (k.Equals(key))
                    {
                        if (!force)
                        {
                            throw new ArgumentException(
                                "The key that has to be deleted is still used by the referenced value!", "key");
                        }
                        else
                        {
                            tmpDelKeys.Add(k);
                        }
                    }
                }
                if (force)
                {
                    foreach (TKey tk in tmpDelKeys)
                    {
                        value.DeleteKey(tk);
                    }
                }
                // Only the requested key is removed here. The value stays as long as some other
                // key still maps to its index.
                m_KeyHashtable.Remove(key);
                bool bFound = false;
                foreach (KeyValuePair<TKey, Int32> pair in m_KeyHashtable)
                {
                    if (pair.Value == index)
                    {
                        bFound = true;
                        break;
                    }

                }
                if (!bFound)
                {
                    m_Values.Remove(value);
                    // Removing the value shifts later indices, so the whole key map is rebuilt
                    // from each value's current keys.
                    Rehash();
                }
            }
            return true;
        }


        /// <summary>
        /// Removes the value itself, and Rehash drops all of its keys without the checks that
        /// Delete(key) makes.
        /// </summary>
        public bool Delete(TValue item)
        {
            if (m_Values.Contains(item))
            {
                m_Values.Remove(item);
                Rehash();
                // Delete all keys because value was not bound to any key
                // Will be done in Rehash()
                // And this avoids even throwing an error.
            }
            return true;
        }

        /// <summary>
        /// Clears the hashlist.
        /// </summary>
        public void Clear()
        {
            m_Values.Clear();
            m_KeyHashtable.Clear();
        }

        /// <summary>
        /// Returns true if the key has already been added
        /// </summary>
        public bool Contains(TKey key)
        {
            return m_KeyHashtable.ContainsKey(key);
        }

        /// <summary>
        /// Checks if the value has already been inserted
        /// </summary>
        public bool Contains(TValue value)
        {
            return m_Values.Contains(value);
        }

        public bool ContainsKey(TKey key)
        {
            return Contains(key);
        }

        public bool ContainsValue(TValue value)
        {
            return Contains(value);
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Yields one pair per key, so a value with three keys appears three times, in dictionary
        /// order.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (KeyValuePair<TKey, int> pair in m_KeyHashtable)
            {
                // Get value
                TValue nextValue = m_Values[pair.Value];
                KeyValuePair<TKey, TValue> newPair = new KeyValuePair<TKey,TValue>(pair.Key, nextValue);
                yield return newPair;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds the key map from the positions in m_Values. A key given by two values throws,
        /// leaving the map only partly filled.
        /// </summary>
        private void Rehash()
        {
            m_KeyHashtable.Clear();
            for (int i = 0; i < m_Values.Count; i++)
            {
                TValue val = m_Values[i];
                TKey[] valKeys = val.GetKeys();
                foreach (TKey key in valKeys)
                {
                    m_KeyHashtable.Add(key, i);
                }
            }
        }
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
