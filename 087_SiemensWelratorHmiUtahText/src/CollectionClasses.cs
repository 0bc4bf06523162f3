namespace Siemens.Welrator.Hmi.Utah.Text
{
    using System;
    using System.Collections;
    using System.Drawing;

    /// <summary>
    /// MoveNext only compares the index and never advances it; reading Current is what advances the
    /// index, so Current must be read exactly once per MoveNext or the loop never ends or skips
    /// items.
    /// </summary>
    internal class ConfiguredFontFamilyEnumerator : IEnumerator
    {
        /// <summary>Underlying List of this Enumerator</summary>
        private ConfiguredFontFamilyCollection iList;
        /// <summary>Current possible item count of the underlying List</summary>
        private int count;
        /// <summary>holds the current item index of enumeration</summary>
        private int currentIndex;

        /// <summary>
        /// Constructs an Enumerator for the given List
        /// </summary>
        /// <param name="list">Base list to be Enumerated</param>
        /// <param name="count">Number of items to be enumerated</param>
        public ConfiguredFontFamilyEnumerator(ConfiguredFontFamilyCollection list, int count)
        {
            this.iList = list;
            this.count = count;
        }

        /// <summary>
        /// Checks whether another item is available
        /// </summary>
        /// <returns>true if the current index is below the item count</returns>
        public bool MoveNext()
        {
            bool retValue = false;

            if (currentIndex < this.count)
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Returns the item at the current index and advances the index
        /// </summary>
        public object? Current
        {
            get
            {
                // Post-increment: the first read returns item 0 and moves to item 1.
                return iList[currentIndex++];
            }
        }

        /// <summary>
        /// Resets current index to zero.
        /// </summary>
        public void Reset()
        {
            currentIndex = 0;
        }
    }

    /// <summary>
    /// View over a base collection that exposes only its first count items, for example 3 of a base
    /// of 8; reads past that limit give null and writes past it are ignored.
    /// </summary>
    internal class ConfiguredFontFamilyCollection : IList
    {
        private BaseConfiguredFontFamilyCollection baseCollection;
        private int count;

        /// <summary>
        /// Constructs an array of ConfiguredFontFamilies
        /// </summary>
        /// <param name="size">Number of visible items</param>
        /// <param name="baseCollection">Base collection</param>
        public ConfiguredFontFamilyCollection(int size, BaseConfiguredFontFamilyCollection baseCollection)
            : base()
        {
            this.count = size;
            this.baseCollection = baseCollection;
        }

        int IList.Add(object? obj)
        {
            return baseCollection.Add(obj);
        }
        void IList.Clear()
        {
            baseCollection.Clear();
        }
        bool IList.Contains(object? obj)
        {
            return ((IList)this).IndexOf(obj) != -1;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ConfiguredFontFamilyEnumerator(this, count);
        }
        int IList.IndexOf(object? value)
        {
            int index = baseCollection.IndexOf(value);

            // Matches found beyond the visible range are reported as not found.
            return index >= count ? -1 : index;
        }
        void IList.Insert(int index, object? obj)
        {
            baseCollection.Insert(index, obj);
        }
        void IList.Remove(object? value)
        {
            baseCollection.Remove(value);
        }
        void IList.RemoveAt(int index)
        {
            baseCollection.RemoveAt(index);
        }
        bool IList.IsFixedSize
        {
            get
            {
                return true;
            }
        }
        bool IList.IsReadOnly
        {
            get
            {
                return baseCollection.IsReadOnly;
            }
        }
        object? IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = value as FontFamily;
            }
        }
        int ICollection.Count
        {
            get
            {
                return count;
            }
        }
        object ICollection.SyncRoot
        {
            get
            {
                return baseCollection.SyncRoot;
            }
        }
        bool ICollection.IsSynchronized
        {
            get
            {
                return baseCollection.IsSynchronized;
            }
        }
        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < count; i++)
            {
                array.SetValue(this[i], index + i);
            }
        }

        public FontFamily? this[int index]
        {
            get
            {
                return index < count ? baseCollection[index] : (FontFamily?)null;
            }
            set
            {
                if (index < count)
                {
                    baseCollection[index] = value;
                    // Every accepted write recomputes the duplicate flags over the whole base
                    // collection.
                    baseCollection.CheckForInvalid(index, count);
                }
            }
        }

        public string?[] NameArray
        {
            get
            {
                return baseCollection.NameArray;
            }
        }

        public bool IsInvalid(int index)
        {
            return index < count && baseCollection.IsInvalid(index);
        }
    }

    internal class BaseConfiguredFontFamilyCollection : FixedSizeCollectionBase
    {
        /// <summary>
        /// A null or empty name leaves null at that position, and so does a name that FontFamily
        /// cannot build; every exception except OutOfMemoryException is swallowed.
        /// </summary>
        private static FontFamily?[] GetFontFamilyArray(string[]? array)
        {
            int length = array!.Length;
            FontFamily?[] fontFamilyArray = new FontFamily[length];
            for (int i = 0; i < length; i++)
            {
                string? name = array[i];
                if (name != null && name != string.Empty)
                {
                    FontFamily? fontFamily = null;
                    try
                    {
                        fontFamily = new FontFamily(name);
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch
                    {
                    }
                    fontFamilyArray[i] = fontFamily;
                }
            }

            return fontFamilyArray;
        }

        /// <summary>
        /// Searches the given string in the given array and sets the true flag in a bool array at the corresponding index position if equal
        /// </summary>
        /// <param name="array">array of strings</param>
        /// <param name="startIndex">start index for search</param>
        /// <param name="length">length of the search</param>
        /// <param name="value">value that needs to be searched for</param>
        /// <param name="status">array of boolean, to be set true if search successful</param>
        private static void Search(string?[] array,
            int startIndex,
            int length,
            string? value,
            bool[] status)
        {
            // length is an exclusive end index, not a count from startIndex.
            for (int i = startIndex; i < length; i++)
            {
                if (string.Compare(value, array[i], true) == 0)
                {
                    status[i] = true;
                }
            }
        }

        /// <summary>
        /// Searches the list of FontFamilies and sets the appropriate flag if the Name property of the same item in list matches
        /// the name of the font family passed
        /// </summary>
        /// <param name="list">Base search list</param>
        /// <param name="startIndex">start index for search</param>
        /// <param name="length">length of the search</param>
        /// <param name="fontFamily">font family for which search needs to be made</param>
        /// <param name="status">array of boolean, to be set true if search successful</param>
        private static void Search(BaseConfiguredFontFamilyCollection list,
            int startIndex,
            int length,
            FontFamily? fontFamily,
            bool[] status)
        {
            if (fontFamily != null)
            {
                for (int i = startIndex; i < length; i++)
                {
                    // Positions already flagged are skipped, so each one is compared at most once.
                    if (!status[i])
                    {
                        FontFamily? fontFamily1 = list[i];
                        if (fontFamily1 != null && (string.Compare(fontFamily.Name, fontFamily1.Name, true) == 0))
                        {
                            status[i] = true;
                        }
                    }
                }
            }
        }

        public BaseConfiguredFontFamilyCollection(int size)
            : base(size)
        {
            // One duplicate flag per slot; it must stay at least as long as the collection, which
            // ReSize maintains.
            inValidityStatus = new bool[size];
        }

        /// <summary>The font families of the names, one slot a name.</summary>
        public BaseConfiguredFontFamilyCollection(string[] array)
            : base(GetFontFamilyArray(array))
        {
            inValidityStatus = new bool[array.Length];
        }
        public new FontFamily? this[int index]
        {
            get
            {
                object? fontFamily = base[index];
                return fontFamily != null ? fontFamily as FontFamily : null;
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Returns array of FontFamily names as string array.
        /// </summary>
        public string?[] NameArray
        {
            get
            {
                int count = Count;
                string?[] array = new string[count];

                for (int i = 0; i < count; i++)
                {
                    FontFamily? fontFamily = this[i];
                    // An empty slot gives an empty string, so the array always holds Count
                    // entries.
                    string name = string.Empty;

                    if (fontFamily != null)
                    {
                        name = fontFamily.Name;
                    }

                    array[i] = name;
                }

                return array;
            }
        }

        private bool[] inValidityStatus;
        /// <summary>
        /// check for invalid fonts.
        /// An invalid font is one whose index is not same as device dependent index but the name of the font is same as that of the device dependent font.
        /// </summary>
        /// <param name="indexSet">The index that has been set by the user last</param>
        /// <param name="deviceDependentCount">device dependent fonts count</param>
        public void CheckForInvalid(int indexSet, int deviceDependentCount)
        {
            //Clear the Invalidity statuses
            for (int i = 0; i < inValidityStatus.Length; i++)
            {
                inValidityStatus[i] = false;
            }
            //Mark every later font whose name repeats an earlier valid one as invalid.
            for (int i = 0; i < Count; i++)
            {
                // A flagged entry is not used as a search source, so only the first of several
                // equal names stays valid; names compare case-insensitively, so "Arial" at 0 flags
                // "ARIAL" at 2.
                if (!inValidityStatus[i])
                {
                    FontFamily? pupFF = this[i];
                    if (pupFF != null)
                    {
                        Search(this, i + 1, Count, pupFF, inValidityStatus);
                    }
                }
            }
        }

        public override void ReSize(int newSize)
        {
            base.ReSize(newSize);

            // The flag array only grows, because base.ReSize also never shrinks the list.
            if (newSize > inValidityStatus.Length)
            {
                bool[] tempBool = new bool[newSize];
                inValidityStatus.CopyTo(tempBool, 0);
                inValidityStatus = tempBool;
            }
        }

        public bool IsInvalid(int index)
        {
            // Indexes at or beyond Count return false instead of throwing.
            return index < Count && inValidityStatus[index];
        }
    }
}
