/*
 * Keeps each value twice: once in an ordered vector and once in a dictionary keyed by the value's
 * UId. The vector supplies the order used for indexing, sorting, enumeration, CopyTo and Print,
 * while the dictionary answers key lookups and key containment. Adding and removing methods change
 * both stores, and ToString reports when their counts differ. Maximum records the largest UId seen
 * by Add(TValue) and Push, but only when the key type is int.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
    public class TypedHashList<TKey, TValue> : IDictionary<TKey, TValue>, IFLDDictionary<TKey, TValue> where TKey : IComparable
                                               where TValue : IHasKey<TKey>
    {
        /// <summary>
        /// Largest int UId added through Add(TValue) or Push. It starts at default(TKey), so for
        /// int keys it begins at 0 and a negative UId never raises it.
        /// </summary>
        public TKey Maximum
        {
            get { return m_iMaximum; }
        }

        private IFLDList<TValue> m_Vector = TypedVector<TValue>.Create();
        private IDictionary<TKey, TValue> m_Dictionary = new Dictionary<TKey, TValue>();
        private TKey m_iMaximum;


        #region Properties

        public object SyncRoot { get; private set; }

        /// <summary>
        /// Taken from the vector, so the value follows the ordered store rather than the
        /// dictionary.
        /// </summary>
        public int Count
        {
            get { return m_Vector.Count; }
        }

        public bool IsSynchronized { get; private set; }
        public ICollection<TKey> Keys { get { return m_Dictionary.Keys; } }

        ICollection<TValue> IDictionary<TKey, TValue>.Values { get { return Values; } }

        /// <summary>
        /// Hands out the vector's Array directly. The explicit ICollection&lt;TValue&gt; Values
        /// above works because a .NET array implements ICollection&lt;T&gt;.
        /// </summary>
        public TValue[] Values
        {
            get
            {
                if (m_Vector == null)
                {
                    return null;
                }
                return m_Vector.Array;
            }
        }

        public bool IsReadOnly { get; private set; }

        public bool IsFixedSize { get; private set; }

        #endregion

        #region Methods

        #region ToString

        /// <summary>
        /// The consistency check runs before the key string is used, so a count mismatch between
        /// vector and dictionary replaces the normal output entirely.
        /// </summary>
        public override string ToString()
        {
            string ret = m_Vector.KeyString();

            if (m_Vector.Count != m_Dictionary.Count)
                return "inconsistant Count!! " + GetType()?.ToString();

            return "Count = " + m_Vector.Count.ToString() +
                   (String.IsNullOrEmpty(ret) ? "" : ", Keys = {" + ret + "}") + ", " + GetType()?.ToString();
        }

        #endregion

        /// <summary>
        /// Same steps as Add(TValue), but a duplicate UId returns default(TValue) instead of false.
        /// On success the caller gets the same item back.
        /// </summary>
        public TValue Push(TValue item)
        {
            if (m_Dictionary.ContainsKey(item.UId))
                return default(TValue);

            m_Dictionary.Add(item.UId, item);
            m_Vector.Add(item);
            // The `is int` test keeps Maximum limited to integer keys; other key types are stored
            // but never change it.
            if (item.UId is int)
            {
                if (item.UId.CompareTo(m_iMaximum) > 0) m_iMaximum = item.UId;
            }

            return item;
        }

        /// <summary>
        /// A null key throws here. Otherwise the key is checked with Contains first, so value is
        /// default(TValue) exactly when false is returned.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            bool ret = Contains(key);

            if (ret)
            {
                value = Get(key);
                return ret;
            }
            value = default(TValue);
            return ret;
        }

        /// <summary>
        /// Dictionary.TryGetValue sets value to default on a miss, so a missing key yields
        /// default(TValue) rather than an exception.
        /// </summary>
        public virtual TValue Get(TKey key)
        {
            TValue value;
            m_Dictionary.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Range-checked index access. For example, with Count 3, index 3 or -1 returns
        /// default(TValue) instead of reaching the vector.
        /// </summary>
        public virtual TValue GetIndexSave(int index)
        {
            if (index >= 0 && index < Count)
            {
                return m_Vector[index];
            }
            return default(TValue);
        }

        /// <summary>
        /// Passes the index straight to the vector indexer with no range check of its own.
        /// </summary>
        public virtual TValue GetIndex(int index)
        {
            return m_Vector[index];
        }

        public bool Contains(TKey key)
        {
            return m_Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// The UId is read before RemoveAt, because after removal the index points at a different
        /// element or past the end.
        /// </summary>
        public void DeleteAt(int index)
        {
            TKey uid = m_Vector[index].UId;
            m_Vector.RemoveAt(index);
            m_Dictionary.Remove(uid);
        }

        /// <summary>
        /// An unknown key returns silently. Of the removal methods, only this one and Clear change
        /// Maximum.
        /// </summary>
        public void Delete(TKey key)
        {
            TValue value;
            if (!m_Dictionary.TryGetValue(key, out value)) return;

            m_Vector.Remove(value);
            m_Dictionary.Remove(key);
            // When the removed int key was the maximum, the new maximum is found by scanning all
            // remaining keys with LINQ Max. An emptied list falls back to default(TKey).
            if ((key is int) && 0 == m_iMaximum.CompareTo(key))
            {
                m_iMaximum = m_Dictionary.Count > 0 ? m_Dictionary.Keys.Max() : default(TKey);
            }
        }

        /// <summary>
        /// Membership by value through the vector's IndexOf, not by key.
        /// </summary>
        public bool Contains(TValue item)
        {
            return 0 <= m_Vector.IndexOf(item);
        }

        /// <summary>
        /// Writes one tab-separated row per vector position: the index, the element's UId, and the
        /// UId of the dictionary entry found under that UId. Totals for both stores follow. A
        /// vector element whose UId is missing from the dictionary makes the indexer throw.
        /// </summary>
        public string Print()
        {
            StringBuilder sb = new StringBuilder("Index\tArrayName\tHashIndex\n");
            for (int i = 0; i < m_Vector.Count; i++)
            {
                sb.Append(i);
                sb.Append("\t");
                sb.Append(m_Vector[i].UId);
                sb.Append("\t");
                sb.Append(m_Dictionary[m_Vector[i].UId].UId);
                sb.Append("\n");
            }
            sb.Append("\nArrayElemente: ");
            sb.Append(m_Vector.Count);
            sb.Append("\tHashElemente: ");
            sb.Append(m_Dictionary.Count);
            return sb.ToString();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumerator bases on the vector, not the hashmap.
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // Forwards to the explicit generic enumerator, so the non-generic path also walks in
            // vector order.
            return ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Wraps the vector's enumerator and turns each value into a pair of its UId and itself.
        /// </summary>
        private sealed class TypedHashListEnumerator : IDisposable, IEnumerator<KeyValuePair<TKey, TValue>>
        {
            public void Dispose()
            {
                m_Enumerator.Dispose();
            }

            public TypedHashListEnumerator(IFLDList<TValue> vector)
            {
                m_Vector = vector;
                m_Enumerator = vector.GetEnumerator();
            }

            public void Reset()
            {
                m_Enumerator = m_Vector.GetEnumerator();
                // Clearing m_Current makes Current throw again until MoveNext runs.
                m_Current = null;
            }

            public KeyValuePair<TKey, TValue> Current
            {
                get
                {
                    // m_Current is null before the first MoveNext and after Reset, which is when
                    // this throws.
                    if (m_Current == null)
                    {
                        throw new InvalidOperationException("The enumerator is before the first or behind the last element");
                    }
                    return (KeyValuePair<TKey, TValue>)m_Current;
                }
            }

            private IEnumerator<TValue> m_Enumerator;

            object IEnumerator.Current
            {
                get
                {
                    return m_Current;
                }
            }

            public bool MoveNext()
            {
                if (m_Enumerator.MoveNext())
                {
                    m_Current = new KeyValuePair<TKey, TValue>(m_Enumerator.Current.UId, m_Enumerator.Current);
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Nullable, so that "no current element" can be told apart from a default
            /// KeyValuePair.
            /// </summary>
            private KeyValuePair<TKey, TValue>? m_Current;
            private IFLDList<TValue> m_Vector;
        }

        #region ICollection methods
        /// <summary>
        /// Delegates to the dictionary, so both the key and the stored value must match.
        /// </summary>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return m_Dictionary.Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, Int32 index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // The space check needs at least Count free slots from index onward. For example,
            // array length 5 and index 2 pass with Count 3 (5-2-3=0) but throw with Count 4 (-1).
            if (array.Length - index - m_Vector.Count >= 0)
            {
                foreach (TValue val in m_Vector)
                {
                    // Pairs are built from each value's UId in vector order, not read from the
                    // dictionary.
                    array[index] = new KeyValuePair<TKey,TValue>(val.UId, val);
                    index++;
                }
            }
            else
            {
                throw new ArgumentException("TargetArray is too smal.");
            }
        }

        /// <summary>
        /// Iterates the elements in vector order
        /// </summary>
        /// <returns></returns>
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return new TypedHashListEnumerator(m_Vector);
        }
        #endregion


        #region IDictionary Members

        /// <summary>
        /// Prüft ob der Schlüssel bereits existiert
        /// </summary>
        /// <param name="key"></param>
        public bool ContainsKey(TKey key)
        {
            return m_Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// The key must equal the value's UId. A value already in the vector is skipped silently,
        /// and only a new value goes into both stores.
        /// </summary>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            CheckForInconsistentDataToAdd(item.Key, item.Value);
            // Achtung: ist z.B. schon in der Collection, wenn UID doppelt vorkommt
            if (!m_Vector.Contains(item.Value))
            {
                m_Vector.Add(item.Value);
                m_Dictionary.Add(item);
            }
        }

        /// <summary>
        /// Fügt das Objekt der Liste an
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(TKey key, TValue value)
        {
            CheckForInconsistentDataToAdd(key, value);
            if (!m_Vector.Contains(value))
            {
                m_Vector.Add(value);
                m_Dictionary.Add(key, value);
            }
        }

        /// <summary>
        /// Presence is decided by the value in the vector; the dictionary entry is then removed by
        /// item.Key.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            if (m_Vector.Contains(item.Value))
            {
                m_Vector.Remove(item.Value);
                m_Dictionary.Remove(item.Key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key, as Dictionary does. The setter
        /// also needs an existing key, because it looks up the old value to find its vector slot
        /// and replaces it there in place, keeping its position.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                return m_Dictionary[key];
            }
            set
            {
                CheckForInconsistentDataToAdd(key, value);
                m_Vector[m_Vector.IndexOf(m_Dictionary[key])] = value;
                m_Dictionary[key] = value;
            }
        }

        /// <summary>
        /// Enforces the rule that a value is always stored under its own UId. For example, key 5
        /// with a value whose UId is 7 throws ArgumentException.
        /// </summary>
        private static void CheckForInconsistentDataToAdd(TKey key, TValue value)
        {
            if (key.CompareTo(value.UId) != 0)
            {
                throw new ArgumentException(string.Format("Can not add element with UId:'{0}' to DictionaryKey with UId: '{1}", value.UId, key));
            }
        }

        public bool Remove(TKey key)
        {
            TValue value;
            if (m_Dictionary.TryGetValue(key, out value))
            {
                m_Vector.Remove(value);
                m_Dictionary.Remove(key);
                return true;
            }
            return false;
        }
        #endregion

        #region IList methods

        /// <summary>
        /// Gibt den Index zurück. (-1)
        /// wenn das Objekt nicht enthalten ist
        /// </summary>
        public int Index(TKey key)
        {
            TValue val;
            if (m_Dictionary.TryGetValue(key, out val))
            {
                return m_Vector.IndexOf(val);
            }
            return -1;
        }

        /// <summary>
        /// An item already present is moved within the vector. An item not yet present is inserted
        /// into the vector only; the dictionary is left unchanged.
        /// </summary>
        public void MoveElementToIndex(Int32 index, TValue item)
        {
            if (m_Vector.Contains(item))
            {
                m_Vector.MoveElementToIndex(index, item);
            }
            else
            {
                m_Vector.Insert(index, item);
            }
        }

        /// <summary>
        /// Routes through Delete(TKey), so Maximum is updated here as well.
        /// </summary>
        public void Delete(TValue item)
        {
            Delete(item.UId);
        }

        public void Clear()
        {
            m_Vector.Clear();
            m_Dictionary.Clear();
            // Resets Maximum along with both stores so later adds start from default(TKey).
            m_iMaximum = default(TKey);

        }
        #endregion


        #region IList Members

        /// <summary>
        /// Verschiebt oder fügt das Element an den index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Insert(TValue item, Int32 index)
        {
            // An index equal to Count appends through Add(TValue), which also updates Maximum. A
            // smaller index inserts into the vector and then calls Dictionary.Add, which throws on
            // a UId already present after the vector has changed.
            if (index > Count)
                throw new ArgumentOutOfRangeException("index", "index is to big");
            else if (index == Count)
                Add(item);
            else
            {
                m_Vector.Insert(index, item);
                m_Dictionary.Add(item.UId, item);
            }
            return true;
        }

        /// <summary>
        /// The first loop rejects the whole batch if any UId is already stored, before anything is
        /// added. Duplicates within items itself pass that loop; the later one makes Add return
        /// false and stops, leaving the earlier items added.
        /// </summary>
        public virtual bool AddBulk(TValue[] items)
        {
            if (items == null) return false;
            // Check every first
            foreach (TValue item in items)
            {
                if (m_Dictionary.ContainsKey(item.UId)) return false;
            }

            foreach (TValue item in items)
            {
                bool ret = Add(item);
                if (!ret) return false;
            }
            return true;
        }


        /// <summary>
        /// Returns false without changes for a UId already present. Otherwise the dictionary is
        /// written first, then the vector.
        /// </summary>
        public bool Add(TValue item)
        {
            if (m_Dictionary.ContainsKey(item.UId))
                return false;

            m_Dictionary.Add(item.UId, item);
            m_Vector.Add(item);
            if (item.UId is int)
            {
                if (item.UId.CompareTo(m_iMaximum) > 0) m_iMaximum = item.UId;
            }

            return true;
        }

        /// <summary>
        /// Sortiert die Liste nach den angebotenen Regeln.
        /// </summary>
        public void Sort()
        {
            // All Sort overloads reorder only the vector. The dictionary needs no change, but
            // positions returned by Index and GetIndex shift.
            m_Vector.Sort();
        }

        /// <summary>
        /// Sortiert die Liste nach den angebotenen Regeln.
        /// </summary>
        public void Sort(Comparison<TValue> comparison)
        {
            m_Vector.Sort(comparison);
        }

        /// <summary>
        /// Sortiert die Liste nach den angebotenen Regeln.
        /// </summary>
        public void Sort(IComparer<TValue> comparer)
        {
            m_Vector.Sort(comparer);
        }

        public void Sort(int index, int count, IComparer<TValue> comparer)
        {
            m_Vector.Sort(index, count, comparer);
        }

        #endregion
    }
}
