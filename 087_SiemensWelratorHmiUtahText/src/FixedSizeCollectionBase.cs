/*
 * Keeps font families in a list whose length changes only through ReSize, which grows it by
 * copying into a larger fixed-size array; every call that would add or remove items throws
 * NotSupportedException. One slot can be locked. SetLockIndex finds the first entry whose family
 * name equals the default font's, stores that index and raises IndexLockedChanged when it changed.
 * The indexer setter then ignores writes to that slot, and ResetLockIndex clears the lock without
 * raising the event.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
    using System;
    using System.Collections;
    using System.Drawing;

    /// <summary>
    /// Delegate for IndexLockedChanged event
    /// </summary>
    internal delegate void IndexLockedChangedHandler(object sender, IndexLockedEventArgs e);

    /// <summary>
    /// Carries the new and previous locked index of an IndexLockedChanged event; -1 in either means
    /// no slot was locked.
    /// </summary>
    internal class IndexLockedEventArgs : EventArgs
    {
        private int index = -1;
        private int oldIndex = -1;

        /// <summary>
        /// Constructs object.
        /// </summary>
        /// <param name="index">current index</param>
        /// <param name="oldIndex">previous value of index</param>
        public IndexLockedEventArgs(int index, int oldIndex)
        {
            this.index = index;
            this.oldIndex = oldIndex;
        }

        public int LockedIndex
        {
            get { return index; }
        }

        public int OldLockedIndex
        {
            get { return oldIndex; }
        }
    }

    internal class FixedSizeCollectionBase : IList
    {
        /// <summary>
        /// Raised when locked index changes
        /// </summary>
        public event IndexLockedChangedHandler? IndexLockedChanged;

        /// <summary>
        /// ArrayList.FixedSize wrapper whose items can be replaced but whose length cannot change,
        /// so ReSize swaps in a new wrapper.
        /// </summary>
        private IList iList = null!;
        /// <summary>
        /// Slot whose writes are ignored; -1 means no slot is locked.
        /// </summary>
        private int lockedIndex = -1;

        /// <summary>
        /// Constructs the list with the values of the array passed as its base array.
        /// </summary>
        /// <param name="array">base array of the list</param>
        public FixedSizeCollectionBase(object?[]? array)
        {
            iList = ArrayList.FixedSize(array!);
        }

        /// <summary>
        /// Constructs the list of the size passed
        /// </summary>
        /// <param name="size">size of the list</param>
        public FixedSizeCollectionBase(int size)
            : this(new object?[size])
        {

        }
        /// <summary>
        /// Add, Clear, Insert, Remove and RemoveAt all throw, so the item count changes only
        /// through ReSize.
        /// </summary>
        public virtual int Add(object? obj)
        {
            throw new NotSupportedException("NotSupported. This is fixed size collection");
        }
        public virtual void Clear()
        {
            throw new NotSupportedException("NotSupported. This is fixed size collection");
        }
        public virtual bool Contains(object? obj)
        {
            return iList.Contains(obj);
        }
        public virtual void CopyTo(Array array, int index)
        {
            iList.CopyTo(array, index);
        }
        public virtual IEnumerator GetEnumerator()
        {
            return iList.GetEnumerator();
        }
        public virtual int IndexOf(object? value)
        {
            return iList.IndexOf(value);
        }
        public virtual void Insert(int index, object? obj)
        {
            throw new NotSupportedException("NotSupported. This is fixed size collection");
        }
        public virtual void Remove(object? value)
        {
            throw new NotSupportedException("NotSupported. This is fixed size collection");
        }
        public virtual void RemoveAt(int index)
        {
            throw new NotSupportedException("NotSupported. This is fixed size collection");
        }
        public virtual bool IsFixedSize
        {
            get
            {
                return true;
            }
        }
        public virtual bool IsReadOnly
        {
            get
            {
                return iList.IsReadOnly;
            }
        }
        public virtual bool IsSynchronized
        {
            get
            {
                return iList.IsSynchronized;
            }
        }
        public virtual object? this[int index]
        {
            get
            {
                return iList[index];
            }
            set
            {
                // Writes to the locked slot are dropped without an exception, so the entry
                // matching the default font keeps its family.
                if (index != lockedIndex)
                {
                    iList[index] = value;
                }
            }
        }
        public virtual int Count
        {
            get
            {
                return iList.Count;
            }
        }
        public virtual object SyncRoot
        {
            get
            {
                return iList.SyncRoot;
            }
        }

        /// <summary>
        /// Only growth is handled. The old items are copied to the front of a new array and the
        /// extra slots stay null, so 3 items resized to 5 leave slots 3 and 4 null. A size that is
        /// equal or smaller changes nothing.
        /// </summary>
        public virtual void ReSize(int newSize)
        {
            if (newSize > Count)
            {
                object?[] array = new object[newSize];

                for (int i = 0; i < iList.Count; i++)
                {
                    array[i] = iList[i];
                }
                iList = ArrayList.FixedSize(array);
            }
        }
        /// <summary>
        /// Locks the index of the font family that matches the default font
        /// </summary>
        /// <param name="defaultFont">default font of the control</param>
        public void SetLockIndex(Font? defaultFont)
        {
            //Save old index
            int oldIndex = lockedIndex;

            IList list = this;

            // Each null or non-matching slot sets the index back to -1, and the loop stops at the
            // first match, so the result is the first matching slot or -1. With an empty list the
            // loop never runs and the old index stays. For example, [null, Arial, Tahoma] with a
            // Tahoma default font ends at 2.
            for (int i = 0; i < list.Count; i++)
            {
                object? obj = list[i];
                if (obj != null)
                {
                    FontFamily? fontFamily = obj as FontFamily;
                    // The name comparison is case-sensitive, and entries that are not FontFamily
                    // objects are skipped.
                    if (fontFamily != null && (fontFamily.Name == defaultFont!.FontFamily.Name))
                    {
                        lockedIndex = i;
                        break;
                    }
                }
                lockedIndex = -1;
            }

            // The event is raised only when the index changed and a handler is attached, and it
            // carries the new and old values.
            if (oldIndex != lockedIndex && IndexLockedChanged != null)
            {
                IndexLockedChanged(this, new IndexLockedEventArgs(lockedIndex, oldIndex));
            }
        }

        /// <summary>
        /// Returns current locked index position
        /// </summary>
        public int LockedIndex
        {
            get
            {
                return lockedIndex;
            }
        }

        /// <summary>
        /// Resets the locked index, in case default font of the control is changed
        /// </summary>
        public void ResetLockIndex()
        {
            // Unlike SetLockIndex, this raises no IndexLockedChanged event.
            lockedIndex = -1;
        }
    }
}
