using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies
{
    /// <summary>
    /// LimitedCache is like a SortedList with the property that in addition to
    /// a key to access the values perfomance counters (for instance the
    /// access count) are stored. These performance counters are used
    /// for clean up purpose (in order to save memory) while Add().
    /// A right time to call Add() is when a desired element (key) cannot be
    /// is returned (usually by calling getItemByKey()).
    /// In this case you should call Add(key, oldValueOrNewValueIfUndefined)
    /// so that the least used (not up-to-date) item is removed and this fresh
    /// key, value pair is added. 
    /// </summary>
    public class LimitedCache : IDictionary
    {
        protected const int defaultSize = 100;

        /// <summary>
        /// This hashtable stores the key, value pairs.
        /// </summary>
        protected Hashtable primaryHashtable;

        /// <summary>
        /// This hashtable stores the last access counts for a certain key.
        /// </summary>
        protected Hashtable accessHashtable;

        /// <summary>
        /// This sortedlist uses the last access count for a certain key as
        /// its sorting criterium. It is used for clean up purposes.
        /// </summary>
        protected SortedList accessSortedList;

        /// <summary>
        /// maximum elements to maintain for caching, good for LRU algorithm based cache
        /// </summary>
        protected int maxSize;

        public int MaxSize
        {
            get { return maxSize; }
        }

        /// <summary>
        /// An access count (integer counter) that is relevant for the
        /// keeping LimitedCache current. IncrementAccessCount() should
        /// be called whenever the cache is really accessed (that is usually
        /// <code>getItemByKey()</code> and <code>Add()</code>).
        /// </summary>
        protected ulong accessCount;

        /// <summary>
        /// Default constructor
        /// </summary>
        public LimitedCache() : this(defaultSize)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="size"></param>
        public LimitedCache(int size)
        {
            maxSize = size;
            primaryHashtable = new Hashtable(size);
            accessHashtable = new Hashtable(size);
            accessSortedList = new SortedList(size);
        }

        /// <summary>
        /// Increments the internal access counter. In case of overflows 
        /// the internal access counter is set to zero (0).
        /// </summary>
        /// <returns></returns>
        protected ulong IncrementAccessCount()
        {
            // If accessCount overflows assign zero to accessCount.
            try
            {
                accessCount ++;
            }
            catch (System.OverflowException)
            {
                accessCount = 0;
            }

            // On wrap-around every entry is removed, disposing disposable values, because stamps
            // restarting at 1 would otherwise make newer entries look older than stale ones.
            // Restarting at 1 keeps zero as the wrap marker.
            if(accessCount == 0)
            {						
                Clear();
                accessCount = 1;
            }

            return accessCount;
        }

        //----------------------------------------------------
        //---------      IDictionary Members       -----------
        //----------------------------------------------------

        /// <summary>
        /// Returns true if and only if this dictionary is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return primaryHashtable.IsReadOnly; }
        }

        /// <summary>
        /// Returns a <code>IDictionaryEnumerator</code> that can iterate over all key/value pairs in this
        /// dictionary.
        /// </summary>
        /// <returns>a <code>IDictionaryEnumerator</code> that can iterate over all key/value pairs in this
        /// dictionary</returns>
        public IDictionaryEnumerator GetEnumerator()
        {
            return primaryHashtable.GetEnumerator();
        }

        /// <summary>
        /// The key must already be present, or the unboxing cast throws. The old stamp is removed
        /// first so each key owns exactly one entry in the sorted list.
        /// </summary>
        protected void ReplaceOldAccessCountByNew(object key, ulong newAccessCount)
        {
            ulong oldAccessCount = (ulong)accessHashtable[key];
            accessSortedList.Remove(oldAccessCount);
            accessHashtable[key] = newAccessCount;
            accessSortedList[newAccessCount] = key;
        }

        /// <summary>
        /// Returns the entry associated with key in this dictionary.
        /// </summary>
        /// <value>Entry associated Key in dictionary.</value>
        public object this[object key]
        {
            get
            {
                // Test if key is in table.
                object returnValue = null;

                // A read of a present key refreshes its stamp so it moves to the young end; a miss
                // returns null without using up a stamp, so a stored null value and a missing key
                // look the same.
                if (primaryHashtable.Contains(key))
                {
                    ulong newAccessCount = IncrementAccessCount();
                    if (primaryHashtable.Count > 0)
                    {
                        returnValue = primaryHashtable[key];
                        ReplaceOldAccessCountByNew(key, newAccessCount);
                    }
                }
                return returnValue;
            }
            // The setter behaves like Add, so it can evict another entry.
            set { Add(key, value); }
        }

        /// <summary>
        /// If a key/value pair with key key exists in this dictionary, this method
        /// it gets removed from the collection. If key equals null or
        /// if no such a key/value pair exists nothing happens.
        /// </summary>
        /// <param name="key">key <code>Key</code> in collection</param>
        public void Remove(object key)
        {
            if (primaryHashtable.Contains(key))
            {
                // The value is captured before removal and disposed only after all three tables
                // are updated, so the cache stays consistent even if Dispose throws.
                System.IDisposable disposable = primaryHashtable[key] as System.IDisposable;
                primaryHashtable.Remove(key);
                ulong accessCount = (ulong)accessHashtable[key];
                accessSortedList.Remove(accessCount);
                accessHashtable.Remove(key);
                
                if (disposable != null)
                {   
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true if and only if this dictionary contains a value with Key key.
        /// </summary>
        /// <param name="key">the key to be tested</param>
        /// <returns></returns>
        public bool Contains(object key)
        {
            return primaryHashtable.Contains(key);
        }

        /// <summary>
        /// Removes all keys and values in this dictionary.
        /// </summary>
        public void Clear()
        {
            // The keys are copied first because Remove changes the hashtable, which would
            // invalidate a live enumeration of Keys.
            System.Collections.ArrayList capturedKeys = new System.Collections.ArrayList(this.Keys);

            foreach (object key in capturedKeys)
            {
                Remove(key);
            }
        }

        /// <summary>
        /// Returns an <code>ICollection</code> that provides a view of all values in this <code>IDictionary</code>.
        /// </summary>
        public System.Collections.ICollection Values
        {
            get { return primaryHashtable.Values; }
        }

        protected void InsertNewValueIntoCache(object key, object value, ulong newAccessCount)
        {
            primaryHashtable[key] = value;
            accessHashtable[key] = newAccessCount;
            accessSortedList[newAccessCount] = key; // sort criterium
        }

        /// <summary>
        /// Maps the given key to the given value.
        /// 
        /// If the given key overwrites an existing key in this dictionary.
        /// But if the existing key mapped to an object nothing happens and the 
        /// previousValue which currently mapps to key is left untouched. 
        /// In both cases there is no problem with sharing of keys and values.
        /// </summary>
        /// <remarks>
        /// The mapping is performance relevant since it makes use of access counter for 
        /// a simple kind of repacement (LRU like algorithm). So if a new value is mapped to 
        /// a key a so called access counter is bound to it. If the dictionary is full later 
        /// (it the database is grown to the maximum size the least used item is removed. 
        /// </remarks>
        /// <param name="key">key <code>Key</code> in dictionary</param>
        /// <param name="value">a value <code>Value</code> in dictionary</param>
        public void Add(object key, object value)
        {
            // Create accesss count for this value
            ulong newAccessCount = IncrementAccessCount();

            // Every call spends a stamp, even when the key exists or nothing ends up stored.
            if (primaryHashtable.Contains(key))
            {
                // Key 
                object oldValue = primaryHashtable[key];

                // If not the same values store this value and free the previous
                if (oldValue != value)
                {
                    if (oldValue is System.IDisposable)
                    {
                        ((System.IDisposable) oldValue).Dispose();
                    }

                    primaryHashtable[key] = value;
                }

                ReplaceOldAccessCountByNew(key, newAccessCount);
            }
            else
            {
                // When full, exactly one entry is evicted, so the count never exceeds MaxSize.
                // Evicted values are disposed through Remove, so callers must not keep using a
                // value after it may have been evicted.
                if (primaryHashtable.Count < MaxSize)
                {
                    // If a value is added to a key that isn't used yet it is 
                    // inserted here as well.
                    InsertNewValueIntoCache(key, value, newAccessCount);
                }
                else
                {
                    // Dictionary is full (!). New key isn't used yet. Take the
                    // least used value away (has smallest accesscount) and put this 
                    // new value in its place. 
                    if (accessSortedList.Count > 0)
                    {
                        // Fetch key for the value with the least usage, The keys are 
                        // automatically sorted in ascending order.
                        object foundKey = accessSortedList.GetByIndex(0);
                        
                        // Cleanup
                        Remove(foundKey);

                        // Insert.
                        InsertNewValueIntoCache(key, value, newAccessCount);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an <code>ICollection</code> that provides a view of all keys in this dictionary.
        /// </summary>
        public System.Collections.ICollection Keys
        {
            get { return primaryHashtable.Keys; }
        }

        /// <summary>
        /// Returns true if and only if this dictionary has a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get { return primaryHashtable.IsFixedSize; }
        }

        /// <summary>
        /// Returns true if and only if this dictionary is synchronized.
        /// </summary>
        public bool IsSynchronized
        {
            get { return primaryHashtable.IsSynchronized; }
        }

        /// <summary>
        /// Returns the count of this dictionary.
        /// </summary>
        public int Count
        {
            get { return primaryHashtable.Count; }
        }

        /// <summary>
        /// Copies all key/value pairs to array.
        /// </summary>
        /// <param name="array">the array</param>
        /// <param name="index">the start index in the array</param>
        public void CopyTo(System.Array array, int index)
        {
            primaryHashtable.CopyTo(array, index);
        }

        /// <summary>
        /// Returns an object suitable for synchronizing access to this dictionary.
        /// </summary>
        public object SyncRoot
        {
            get { return primaryHashtable.SyncRoot; }
        }

        //----------------------------------------------------
        //---------     IEnumerable Members     --------------
        //----------------------------------------------------

        /// <summary>
        /// Returns a <code>IDictionaryEnumerator</code> that can iterate over all key/value pairs in this
        /// dictionary.
        /// </summary>
        /// <returns>a <code>IDictionaryEnumerator</code> that can iterate over all key/value pairs in this
        /// dictionary</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return primaryHashtable.GetEnumerator();
        }
    }
}
