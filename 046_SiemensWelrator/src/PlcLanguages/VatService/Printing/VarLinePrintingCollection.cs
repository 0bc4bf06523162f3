using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
    /// <summary>
    /// Collection of printable var lines.
    /// </summary>
    internal class VarLinePrintingCollection : IVarLinePrintingCollection, IList, ICollection, IEnumerable, IDomainGridObjectCollection, IEnumerator, IDisposable
    {
        #region Private member variables

        /// <summary>
        /// The parent table; every child line is created against it and Context reads its storage.
        /// </summary>
        private IVarTablePrinting m_VarTablePrinting;
        /// <summary>
        /// Built once in Initialize with one entry per storage line, in the same order; never
        /// changed afterwards until Dispose.
        /// </summary>
        private List<VarLinePrinting> m_VarLineList;
        /// <summary>
        /// Count and MoveNext read this storage directly, so they expect it to keep the size it had
        /// when the list was built.
        /// </summary>
        private IVarLineCollectionStorage m_VarLineCollectionStorage;

        /// <summary>
        /// Shows if this object is already disposed or not
        /// </summary>
        private Boolean m_IsDisposed;

        /// <summary>
        /// Shows if this object is in its disposing phase or not.
        /// </summary>
        private Boolean m_IsDisposing;

        #endregion

        #region Public Properties

        /// <summary>
        /// Represents the number of var lines.
        /// This value should not get modified outside of the constructor
        /// </summary>
        public int Count
        {
            get
            {
                // Reads the storage rather than m_VarLineList; after Dispose the storage is null
                // and this throws.
                return m_VarLineCollectionStorage.Count;
            }
        }

        /// <summary>
        /// Gets a <see cref="IVarLinePrinting"/> at a specific index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        internal VarLinePrinting this[Int32 index]
        {
            get
            {
                // Checked against the storage count; both sizes match as long as the storage has
                // not changed since construction.
                if (index >= Count)
                {
                    throw new VatServiceIndexOutOfRangeException("Error during indexed access. The index (" + index.ToString() + ") is out of range. The collection only contains ." + Count.ToString() + " elements.");
                }

                if (index < 0)
                {
                    throw new VatServiceIndexOutOfRangeException("Error during indexed access. The index is negative.");
                }

                return m_VarLineList[index];
            }
        }

        /// <summary>
        /// Shows if this object is already disposed or not
        /// </summary>
        internal Boolean IsDisposed
        {
            get { return m_IsDisposed; }
        }

        /// <summary>
        /// Shows if this object is in its disposing phase or not.
        /// </summary>
        internal Boolean IsDisposing
        {
            get { return m_IsDisposing; }
        }
        #endregion

        #region Constructor and destructor

        /// <summary>
        /// The collection is its own enumerator, so this single cursor is shared by all
        /// enumerations; two nested or concurrent foreach loops interfere with each other.
        /// </summary>
        int m_Enumerator = -1;

        /// <summary>
        /// Constructor of this class
        /// </summary>
        /// <param name="varTablePrinting">The concerned VarTablePrinting object</param>
        /// <param name="varLineCollectionStorage">Corevarline collection of the given VarTable</param>
        public VarLinePrintingCollection(VarTablePrinting varTablePrinting, IVarLineCollectionStorage varLineCollectionStorage)
        {
            this.m_VarTablePrinting = varTablePrinting;
            m_VarLineCollectionStorage = varLineCollectionStorage;
            // All child lines are created at once here, so a failing child construction makes the
            // whole collection fail.
            this.Initialize();
        }

        /// <summary>
        /// Searches for the specified <see cref="IVarLinePrinting"/> value and returns
        /// the zero-based index of the first occurrence within the entire
        /// collection
        /// </summary>
        /// <param name="varLine">The var line.</param>
        /// <returns>
        /// if found, the zero - based index of the first occurrence of value within the entire collection, 
        /// otherwise, -1
        /// </returns>
        internal int IndexOf(VarLinePrinting varLine)
        {
            if (varLine == null)
            {
                return -1;
            }

            // Compares references, because VarLinePrinting does not override Equals in the shown
            // code.
            return m_VarLineList.IndexOf(varLine);
        }

        /// <summary>
        /// Determines whether the specified value will be contained in the collection.
        /// </summary>
        /// <param name="value">The <see cref="IVarLinePrinting"/> object to verify.</param>
        /// <returns>
        /// 	<c>true</c> if the collection contains the value; otherwise, <c>false</c>.
        /// </returns>
        internal bool Contains(VarLinePrinting value)
        {
            if (value == null)
            {
                return false;
            }

            if (m_VarLineList == null)
            {
                return false;
            }

            return m_VarLineList.Contains(value);
        }
        #endregion

        #region IDomainGridObjectCollection implementation

        /// <summary>
        /// Gets the current context object for the VarLinePrintingCollection.
        /// </summary>
        object IDomainGridObjectCollection.Context
        {
            get
            {
                if (m_VarTablePrinting == null)
                {
                    return null;
                }

                // The grid receives the table's core object as context, not the printing wrapper.
                return m_VarTablePrinting.Storage.CoreObject;
            }

            set
            {
                throw new NotSupportedException("Setting the IDomainGridObjectCollection's context object is not supported in the VarLinePrintingCollection.");
            }
        }

        /// <summary>
        /// Filtering is not supported by the VarLinePrintingCollection
        /// </summary>
        object IDomainGridObjectCollection.Filter
        {
            get
            {
                throw new NotSupportedException("Filtering is not supported by the VarLinePrintingCollection objects.");
            }
            set
            {
                throw new NotSupportedException("Filtering is not supported by the VarLinePrintingCollection objects.");
            }
        }

        /// <summary>
        /// Sorting is not supported by the VarLinePrintingCollection
        /// </summary>
        object IDomainGridObjectCollection.SortCondition
        {
            get
            {
                throw new NotSupportedException("Sorting is not supported by the VarLinePrintingCollection objects.");
            }
            set
            {
                throw new NotSupportedException("Sorting is not supported by the VarLinePrintingCollection objects.");
            }
        }

        /// <summary>
        /// Gets the <see cref="IVarLinePrinting"/> at a specific index.
        /// </summary>
        /// <param name="index"></param>
        IDomainGridObject IDomainGridObjectCollection.this[int index]
        {
            get { return this[index]; }
        }

        /// <summary>
        /// Determines whether the specified value is in the collection. 
        /// 
        /// Note: Implements the interface and invokes the clsses collection implementation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// 	<c>true</c> if [contains] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        bool IDomainGridObjectCollection.Contains(IDomainGridObject value)
        {
            // Non-printing lines give false; a null argument throws ArgumentNullException from
            // IList.Contains.
            return ((IList)this).Contains(value);
        }

        /// <summary>
        /// Leaves the array unchanged; the grid reaches items through the indexer instead.
        /// </summary>
        void IDomainGridObjectCollection.CopyTo(IDomainGridObject[] array, int index)
        {
        }

        IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index, string attributeId, object value)
        {
            throw new NotSupportedException("Creation of new items is not supported by the VarLinePrintingCollection objects.");
        }

        IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index)
        {
            throw new NotSupportedException("Creation of new items is not supported by the VarLinePrintingCollection objects.");
        }

        /// <summary>
        /// The list is filled completely in the constructor, so there is nothing left to query.
        /// </summary>
        void IDomainGridObjectCollection.ExecuteQuery()
        {
            //Do not do anything here, because the query will be invoked at the creation of the VarLinePrintingCollection
            return;
        }

        int IDomainGridObjectCollection.FindDeep(object value)
        {
            // Search is flat: child collections of the lines are not searched.
            return ((IList)this).IndexOf(value);
        }

        Type IDomainGridObjectCollection.GetAttributeType4NewItem(int index, string attributeId)
        {
            return null;
        }

        IList IDomainGridObjectCollection.GetSupportedAttributeValues4NewItem(int index, string attributeId)
        {
            return null;
        }

        int IDomainGridObjectCollection.IndexOf(IDomainGridObject value)
        {
            return ((IList)this).IndexOf(value);
        }

        bool IDomainGridObjectCollection.IsAttributeReadOnly4NewItem(int index, string attributeId)
        {
            return false;
        }

        bool IDomainGridObjectCollection.IsAttributeSupported4NewItem(int index, string attributeId)
        {
            return true;
        }

        IDomainGridObject IDomainGridObjectCollection.Lookup(object id)
        {
            throw new NotSupportedException("The method or operation is not implemented.");

        }

        void IDomainGridObjectCollection.Remove(IDomainGridObject value)
        {
            //Do not change the object
            throw new NotSupportedException("Removing elements from the VarLinePrintingCollection is not supported.");
        }

        #endregion

        #region IList implementation

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new VatServiceInvalidOperationException("Setting the object at a specific index is not supported by the VarLinePrintingCollection.");
            }
        }

        /// <summary>
        /// There is no fixed size for VarLinePrintingCollections.
        /// </summary>
        public bool IsFixedSize
        {
            // Reported as not fixed even though every change method throws; IsReadOnly is the flag
            // that counts.
            get { return false; }
        }

        /// <summary>
        /// It should not be possible to modify a VarLinePrintingCollection.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Adds an item to the System.Collections.IList
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(object value)
        {
            throw new NotSupportedException("Adding an object is not supported by the VarLinePrintingCollection.");
        }

        /// <summary>
        /// Removes all items from the VarLinePrintingCollection.
        /// </summary>
        public void Clear()
        {
            throw new NotSupportedException("Clearing the VarLinePrintingCollection is not supported.");
        }

        /// <summary>
        /// Determines whether the System.Collections.IList contains a specific value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>true if the System.Object is found in the System.Collections.IList; otherwise, false. </returns>
        public bool Contains(object value)
        {
            if (value == null)
            {
                // Unlike IndexOf, which returns -1 for null, Contains rejects null with an
                // exception.
                throw new ArgumentNullException("value");
            }

            if (!(value is VarLinePrinting))
            {
                return false;
            }

            return Contains((VarLinePrinting)value);
        }

        /// <summary>
        /// Determines the index of a specific item in the System.Collections.IList
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The index of value if found in the list; otherwise, -1.</returns>
        public int IndexOf(object value)
        {
            if (value == null)
            {
                return -1;
            }

            if (!(value is VarLinePrinting))
            {
                return -1;
            }

            return IndexOf((VarLinePrinting)value);
        }

        /// <summary>
        /// Inserts an item to the System.Collections.IList at the specified index
        /// </summary>
        /// <param name="index"><see cref="IVarLinePrinting"/> not added, because it is not supported</param>
        /// <param name="value"></param>
        public void Insert(int index, object value)
        {
            throw new NotSupportedException("Inserting elements into the VarLinePrintingCollection is not supported.");
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the System.Collections.IList
        /// </summary>
        /// <param name="value"></param>
        public void Remove(object value)
        {
            throw new NotSupportedException("Removing elements from the VarLinePrintingCollection is not supported.");
        }

        /// <summary>
        /// Removes the System.Collections.IList item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            throw new NotSupportedException("Removing elements from the VarLinePrintingCollection is not supported.");
        }

        #endregion

        #region ICollection implementation

        /// <summary>
        /// Gets the number of Items contained in the System.Collections.ICollection.
        /// </summary>
        int ICollection.Count
        {
            get { return Count; }
        }

        /// <summary>
        /// Gets a value indicating whether access to the System.Collections.ICollection is synchronized( thread safe)
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the System.Collections.ICollection.
        /// </summary>
        object ICollection.SyncRoot
        {
            // No synchronization object is given; access from several threads must be coordinated
            // outside the collection.
            get { return null; }
        }

        /// <summary>
        /// Copying is not supported; the array is left unchanged.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array.</param>
        /// <param name="index">The zero-based index in array.</param>
        void ICollection.CopyTo(Array array, int index)
        {
        }

        #endregion

        #region IEnumerable implementation

        /// <summary>
        /// Returns an System.Collections.IEnumerator that iterates through a collection.
        /// </summary>
        /// <returns>An System.Collections.IEnumerator object that can be used to iterate through a collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Resets the shared cursor and returns this collection itself, so a new GetEnumerator
            // call restarts any enumeration already running.
            m_Enumerator = -1; // Start over
            return this;
        }

        #endregion

        #region IEnumerator implementation

        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get { return CurrentVarLine(); }
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>
        /// True if the enumerator was successfully advanced to the next element; 
        /// False if the enumerator has passed the end of the collection.
        /// </returns>
        bool System.Collections.IEnumerator.MoveNext()
        {
            m_Enumerator++;
            // Reads the storage count, so the loop ends after the last line, for example after
            // index 2 when there are 3 lines.
            if (m_Enumerator < m_VarLineCollectionStorage.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        void System.Collections.IEnumerator.Reset()
        {
            m_Enumerator = -1;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Dispose all sources the VarLinePrintingCollection has occupied.
        /// </summary>
        public void Dispose()
        {
            //do not dispose anything, if this object has been disposed before.
            if (m_IsDisposed == true)
            {
                // A second Dispose is a no-op, so owners may call it more than once.
                return;
            }

            //do not dispose anything, if it is in the disposing phase. Avoid recursions
            if (m_IsDisposing == true)
            {
                return;
            }

            // Set first, so that a child disposing back into this collection returns early instead
            // of recursing.
            m_IsDisposing = true;

            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Initialize this object
        /// </summary>
        private void Initialize()
        {
            #region Validity checks

            if (m_VarTablePrinting == null)
            {
                throw new VatServiceException("Cannot initialize the VarLinePrintingCollection. The member 'm_VarTablePrinting' is null.");
            }

            // The table storage is checked now because Context reads it later without a null
            // check.
            if (m_VarTablePrinting.Storage == null)
            {
                throw new VatServiceException("Cannot initialize the VarLinePrintingCollection. The VarTable 'm_VarTablePrinting.Storage' is null.");
            }

            if (m_VarLineCollectionStorage == null)
            {
                throw new VatServiceException("Cannot initialize the VarLinePrintingCollection. The VarTable CoreObject of 'm_VarLineCollectionStorage' is null.");
            }

            #endregion

            // The count is taken once; the list then holds a snapshot of the storage lines at this
            // moment.
            int nrOfEntries = m_VarLineCollectionStorage.Count;
            
            m_VarLineList = new List<VarLinePrinting>(nrOfEntries);

            // Puts the cursor before the first element, so Current is null until MoveNext is
            // called.
            m_Enumerator = -1;
            for (int i = 0; i < nrOfEntries; i++ )
            {
                VarLinePrinting varline = new VarLinePrinting( m_VarTablePrinting, m_VarLineCollectionStorage[i]);

                // Insert at i on a list of length i is the same as Add, so list order matches
                // storage order.
                m_VarLineList.Insert(i, varline);
            }
        }

        /// <summary>
        ///  Returns the printable var line at the current position of the enumeration.
        /// </summary>
        /// <returns></returns>
        private VarLinePrinting CurrentVarLine()
        {
            // Current before the first MoveNext returns null instead of throwing; past the end the
            // list access throws ArgumentOutOfRangeException.
            if (m_Enumerator == -1)
            {
                return null;
            }

            VarLinePrinting varLinePrinting = m_VarLineList[m_Enumerator];
            
            return varLinePrinting;
        }

        /// <summary>
        /// Dispose all managed objects. Only dispose the objects, if cleanManagedResources is true.
        /// </summary>
        /// <param name="cleanManagedResources"></param>
        private void Dispose(Boolean cleanManagedResources)
        {
            if (cleanManagedResources == true)
            {
                #region Clean managed resources

                if (m_VarLineList != null)
                {
                    for (int i = 0; i < m_VarLineList.Count; i++)
                    {
                        // The collection created its lines and owns them, so it disposes each one
                        // before dropping the list.
                        m_VarLineList[i].Dispose();
                    }
                    
                    m_VarLineList.Clear();
                    m_VarLineList = null;
                }

                // Resets the shared cursor, so an enumeration still running does not continue past
                // Dispose.
                m_Enumerator = -1;

                m_VarLineCollectionStorage = null;
                m_VarTablePrinting = null;

                m_IsDisposed = true;

                #endregion
            }
        }
        #endregion
    }
}
