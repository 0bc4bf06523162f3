/*
 * Presents an IList<T> of wrapped items as a read-only, fixed-size IDomainGridObjectCollection for
 * the tree grid. Lookups cast between IDomainGridObject and T, enumeration runs a private
 * index-based enumerator over the same list, and changes are refused except for Clear and the
 * OnRemove hook. FindDeep searches the tree by recursing into the children of structured items and
 * reports the top-level index under which a match lies. Disposing walks every item, disposes its
 * existing child collection and the item itself, then notifies the Root item through
 * IChildCollectionDisposed so it drops its children reference.
 */
using System;
using System.Collections;
using Siemens.Automation.DomainServices;
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.UI.DomainGrid
{
    /// <summary>
    /// Represents a generic domain grid object collection.
    /// </summary>
    class DomainGridObjectCollectionBase<T> : IDomainGridObjectCollection, IDisposable where T : class
    {
        #region private members
        /// <summary>
        /// Reads the list live by index with no change check, so items added or removed during
        /// enumeration shift what it returns instead of raising an error.
        /// </summary>
        private class Enumerator : IEnumerator<IDomainGridObject>
        {
            readonly IList m_InnerList;
            int m_Index;

            internal Enumerator(IList innerList)
            {
                m_InnerList = innerList;
                // Starting at -1 makes the first MoveNext land on index 0; reading Current before
                // that uses index -1.
                m_Index = -1;
            }

            #region Implementation of IEnumerator
            bool IEnumerator.MoveNext()
            {
                m_Index++;

                // The index keeps growing past the end; each call compares with the current Count,
                // so an empty list yields false on the first call.
                return m_Index < m_InnerList.Count;
            }

            void IEnumerator.Reset()
            {
                m_Index = -1;
            }

            public IDomainGridObject Current
            {
                get
                {
                    // Items that are not IDomainGridObject come back as null here, while the
                    // untyped Current returns them unchanged.
                    return m_InnerList[m_Index] as IDomainGridObject;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return m_InnerList[m_Index];
                }
            }

            #endregion

            #region Implementation of IDisposable
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
            #endregion Implementation of IDisposable
        }
        private bool m_Disposed;
        #endregion private members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the DomainGridObjectCollection class.
        /// </summary>
        /// <param name="innerCollection">The collection containing the nodes.</param>
        public DomainGridObjectCollectionBase(IList<T> innerCollection)
        {
            // The list is kept by reference, so Clear and OnRemove change the caller's list as
            // well.
            InnerCollection = innerCollection;
            m_Disposed = false;
        }

        /// <summary>
        /// Initializes a new instance of the DomainGridObjectCollection class.
        /// </summary>
        /// <param name="innerCollection">The collection containing the nodes.</param>
        /// <param name="root">The root node.</param>
        public DomainGridObjectCollectionBase(IList<T> innerCollection, T root) : this(innerCollection)
        {
            Root = root;
            m_Disposed = false;
        }

        protected DomainGridObjectCollectionBase(T root)
        {
            // This constructor leaves InnerCollection null, so a derived class must set it before
            // any member that reads it is called.
            Root = root;
            m_Disposed = false;
        }
        #endregion

        #region internal members
        /// <summary>
        /// The root node of the collection
        /// </summary>
        protected T Root { get; private set; }

        #endregion

        #region Implementation of IDomainGridObjectCollection

        bool IDomainGridObjectCollection.Contains(IDomainGridObject value)
        {
            // The (T) cast throws InvalidCastException when value is not a T; a null value passes
            // the cast.
            return InnerCollection.Contains((T)value);
        }

        object IDomainGridObjectCollection.Context { get; set; }

        void IDomainGridObjectCollection.CopyTo(IDomainGridObject[] array, int index)
        {
            OnCopyTo(array, index);
        }

        IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index, string attributeId, object value)
        {
            throw new NotSupportedException();
        }

        IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index)
        {
            return OnCreateNewItem(index);
        }

        void IDomainGridObjectCollection.ExecuteQuery()
        {
        }

        object IDomainGridObjectCollection.Filter { get; set; }

        int IDomainGridObjectCollection.FindDeep(object value)
        {
            // The as-cast yields null if value is not a T. A null value passes the cast, and
            // Contains is then called with null.
            T wrappedObject = value as T;

            // A direct match in this level wins and returns its own index.
            if (InnerCollection.Contains(wrappedObject))
            {
                return InnerCollection.IndexOf(wrappedObject);
            }

            if (value != null)
            {
                // Otherwise items are checked in order, and the first whose subtree holds the
                // value decides the result. Example: value is a grandchild under item 2, so item
                // 2's children report a hit and 2 is returned, not the position inside the
                // subtree.
                for (int i = 0; i < InnerCollection.Count; i++)
                {
                    IDomainGridObject idgo = InnerCollection[i] as IDomainGridObject;
                    if (idgo != null)
                    {
                        if (idgo.IsStructured)
                        {
                            // The recursion goes through each child collection's own FindDeep, so
                            // the search depth follows the tree; children are requested with an
                            // empty policy.
                            if (!(idgo.GetChildren(string.Empty, null).FindDeep(value) == -1))
                            {
                                return i;
                            }
                        }
                    }
                }
            }
            // -1 means not found at this level or below, and is also the result for a null value
            // that is not in the list.
            return -1;
        }

        Type IDomainGridObjectCollection.GetAttributeType4NewItem(int index, string attributeId)
        {
            throw new NotSupportedException();
        }

        IList IDomainGridObjectCollection.GetSupportedAttributeValues4NewItem(int index, string attributeId)
        {
            throw new NotSupportedException();
        }

        int IDomainGridObjectCollection.IndexOf(IDomainGridObject value)
        {
            return InnerCollection.IndexOf((T)value);
        }

        bool IDomainGridObjectCollection.IsAttributeReadOnly4NewItem(int index, string attributeId)
        {
            throw new NotSupportedException();
        }

        bool IDomainGridObjectCollection.IsAttributeSupported4NewItem(int index, string attributeId)
        {
            throw new NotSupportedException();
        }

        IDomainGridObject IDomainGridObjectCollection.Lookup(Object id)
        {
            throw new NotSupportedException();
        }

        void IDomainGridObjectCollection.Remove(IDomainGridObject value)
        {
            OnRemove(value);
        }

        object IDomainGridObjectCollection.SortCondition { get; set; }


        IDomainGridObject IDomainGridObjectCollection.this[int index]
        {
            get
            {
                // An index outside the list fails in the inner list's indexer; an item that is not
                // IDomainGridObject comes back as null.
                return InnerCollection[index] as IDomainGridObject;
            }
        }
        #endregion

        #region Implementation of IList

        int IList.Add(Object value)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            // The only IList change allowed despite IsReadOnly being true; DomainGridObjectBase
            // uses it to empty its children collection.
            InnerCollection.Clear();
        }

        bool IList.Contains(Object value)
        {
            return InnerCollection.Contains((T)value);
        }

        int IList.IndexOf(Object value)
        {
            return InnerCollection.IndexOf((T)value);
        }

        void IList.Insert(int index, Object value)
        {
            throw new NotSupportedException();
        }

        bool IList.IsFixedSize
        {
            get { return true; }
        }

        bool IList.IsReadOnly
        {
            get { return true; }
        }

        void IList.Remove(Object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        Object IList.this[int index]
        {
            get
            {
                return InnerCollection[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region Implementation of ICollection
        void ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        int ICollection.Count
        {
            get { return InnerCollection.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { throw new NotSupportedException(); }
        }

        object ICollection.SyncRoot
        {
            get { return false;  }
        }
        #endregion Implementation of ICollection

        #region Implementation of IEnumerable
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // The IList<T> must also implement the non-generic IList, as List<T> and arrays do;
            // otherwise the enumerator gets null and its first MoveNext throws.
            return new Enumerator(InnerCollection as IList);
        }
        #endregion Implementation of IEnumerable

        #region Implementation of IDisposable
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Implementation of IDisposable

        #region internals

        /// <summary>
        /// Gets the wrapped IList collection
        /// </summary>
        protected IList<T> InnerCollection
        {
            get;
            set;
        }

        #endregion

        #region Virtuals
        /// <summary>
        /// A virtual method to implement. Implementation of CopyTo.
        /// </summary>
        /// <param name="array">The array containing the items to copy.</param>
        /// <param name="index">The index for starting the copy procedure.</param>
        protected virtual void OnCopyTo(IDomainGridObject[] array, int index)
        {
        }

        /// <summary>
        /// A virtual method to implement. Implementation of CreateNewItem.
        /// </summary>
        /// <param name="index">The desired index.</param>
        /// <returns>Null; new item in tree not possible.</returns>
        protected virtual IDomainGridObject OnCreateNewItem(int index)
        {
            return null;
        }

        /// <summary>
        /// Called from the base when disposing.
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        protected virtual void OnRemove(IDomainGridObject value)
        {
            if (value != null)
            {
                // Null is ignored; any other value that is not a T makes the cast throw.
                InnerCollection.Remove((T)value);
            }
        }
        #endregion
        
        /// <summary>
        /// With disposing false nothing happens. If an exception escapes midway, m_Disposed stays
        /// false, so a later call runs the whole sequence again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!m_Disposed)
                {
                    OnDispose();
                    // Enumeration casts each item to IDomainGridObject and later to IDisposable,
                    // so every item must implement both; items are disposed but stay in the list.
                    foreach (IDomainGridObject node in this)
                    {
                        if (node.IsStructured)
                        {
                            // Get the children from the node
                            // The policy is set to not create grid objects
                            // for the children when the children are
                            // not already created.
                            IDisposable ccol = node.GetChildren("DoNotCreateChilds", null) as IDisposable;
                            // Disposing the child collection first lets it dispose its own items
                            // recursively before this item's Dispose clears the same children
                            // list.
                            if (ccol != null)
                                ccol.Dispose();
                        }
                        // Dispose the grid object
                        ((IDisposable)node).Dispose();
                    }

                    // Root is null when the list-only constructor was used, and then no item is
                    // notified; a notified DomainGridObjectBase clears its Children through
                    // IList.Clear, which empties that collection's InnerCollection.
                    IChildCollectionDisposed rootItem = Root as IChildCollectionDisposed;
                    if (rootItem != null)
                    {
                        rootItem.OnChildCollectionDisposed();
                    }
                    m_Disposed = true;
                }
            }
        }
    }
}
