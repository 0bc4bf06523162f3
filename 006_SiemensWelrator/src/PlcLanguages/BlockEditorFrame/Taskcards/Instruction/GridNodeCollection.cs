/*
 * Supplies the grid with a read-only, flat list of grid nodes built from a library node
 * collection. ExecuteQuery and Update walk the library children, place the contents of each
 * category directly after it, and turn every library node into a grid node through
 * GridNodeFactory.Create, using the shared parent and version service. ExecuteQuery rebuilds from
 * the collection given at construction and raises no events. Update rebuilds from the collection
 * passed in and then raises the removal event to announce the change. The editing members of the
 * grid collection interface throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridNodeCollection : IDomainGridObjectCollection
    {
        private readonly GridNodeBase m_Parent;
        private readonly ILibNodeCollection m_NodeCollection;
        private readonly VersionService m_VersionService;
        /// <summary>
        /// Holds the built grid nodes and stays empty until ExecuteQuery or Update fills it.
        /// </summary>
        private readonly List<GridNodeBase> m_GridCollection = new List<GridNodeBase>();

        public GridNodeCollection(GridNodeBase parent, ILibNodeCollection collection, VersionService versionService)
        {
            m_Parent = parent;
            m_NodeCollection = collection;
            m_VersionService = versionService;
        }

        public void Update(ILibNodeCollection collection)
        {
            // The Select is deferred, so the grid nodes are actually created inside AddRange,
            // after the old list has been cleared.
            var gridNodes = FlattenCollection(collection).Select(node => GridNodeFactory.Create(m_Parent, node, m_VersionService));
            m_GridCollection.Clear();
            m_GridCollection.AddRange(gridNodes);
            // After the list has been replaced, a single removal event with index -1 is raised
            // instead of one event per item.
            OnObjectRemoved(new DomainGridObjectCollectionEventArgs(-1, false));
        }
        
        public IDomainGridObject this[int index]
        {
            get
            {
                // An out-of-range index, including any index on an empty list, raises
                // InvalidOperationException instead of ArgumentOutOfRangeException.
                if (index < 0 || index >= m_GridCollection.Count)
                {
                    throw new InvalidOperationException();
                }
                return m_GridCollection[index];
            }
        }

        public object Context
        {
            get;
            set;
        }

        public object Filter
        {
            get;
            set;
        }

        public object SortCondition
        {
            get;
            set;
        }

        public event DomainGridObjectCollectionEventHandler ObjectAddedToCollectionEvent;
        public event DomainGridObjectCollectionEventHandler ObjectRemovedFromCollectionEvent;

        public void SuspendEvents()
        {
            // Event suspension is not offered, so notifications cannot be batched through this
            // collection.
            throw new NotSupportedException();
        }

        public void ResumeEvents()
        {
            throw new NotSupportedException();
        }

        protected void OnObjectAdded(DomainGridObjectCollectionEventArgs e)
        {
            if (ObjectAddedToCollectionEvent != null)
            {
                ObjectAddedToCollectionEvent(this, e);
            }
        }

        protected void OnObjectRemoved(DomainGridObjectCollectionEventArgs e)
        {
            if (ObjectRemovedFromCollectionEvent != null)
            {
                ObjectRemovedFromCollectionEvent(this, e);
            }
        }

        public void ExecuteQuery()
        {
            // Each query discards the previous grid nodes and creates new ones, so node objects
            // are not kept from one query to the next.
            m_GridCollection.Clear();

            var gridNodes = FlattenCollection(m_NodeCollection).Select(node => GridNodeFactory.Create(m_Parent, node, m_VersionService));

            m_GridCollection.AddRange(gridNodes);
        }

        public IDomainGridObject CreateNewItem(int index)
        {
            throw new NotSupportedException();
        }

        public IDomainGridObject CreateNewItem(int index, string attributeId, object value)
        {
            throw new NotSupportedException();
        }

        public bool IsAttributeSupported4NewItem(int index, string attributeId)
        {
            throw new NotSupportedException();
        }

        public bool IsAttributeReadOnly4NewItem(int index, string attributeId)
        {
            throw new NotSupportedException();
        }

        public Type GetAttributeType4NewItem(int index, string attributeId)
        {
            throw new NotSupportedException();
        }

        public IList GetSupportedAttributeValues4NewItem(int index, string attributeId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Lookup by id is not supported and always returns null.
        /// </summary>
        public IDomainGridObject Lookup(object id)
        {
            return null;
        }

        public void Remove(IDomainGridObject value)
        {
            throw new NotSupportedException();
        }

        public bool Contains(IDomainGridObject value)
        {
            // Only GridNodeBase instances can be in the list. Any other object, or null, gives
            // false here and -1 in IndexOf.
            var item = value as GridNodeBase;

            return item != null ? m_GridCollection.Contains(item) : false;
        }

        public int IndexOf(IDomainGridObject value)
        {
            var item = value as GridNodeBase;

            return item != null ? m_GridCollection.IndexOf(item) : -1;
        }

        /// <summary>
        /// Copies all items into the array starting at position index, so the array must be at
        /// least index plus Count long.
        /// </summary>
        public void CopyTo(IDomainGridObject[] array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            // The index is not checked. If the array is too short, the array access throws
            // IndexOutOfRangeException after the earlier slots have already been written.
            for (int i = 0; i < m_GridCollection.Count; i++)
            {
                array[index + i] = m_GridCollection[i];
            }
        }

        public int FindDeep(object value)
        {
            return -1;
        }

        #region IList Members

        /// <summary>
        /// The non-generic indexer reads through the typed indexer above and refuses writes.
        /// </summary>
        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        bool System.Collections.IList.IsReadOnly
        {
            // Reported as read-only because every mutating IList member throws
            // NotSupportedException.
            get { return true; }
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return false; }
        }

        int System.Collections.IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        bool System.Collections.IList.Contains(object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.IList.Clear()
        {
            throw new NotSupportedException();
        }

        int System.Collections.IList.IndexOf(object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ICollection Members

        int System.Collections.ICollection.Count
        {
            // The count reflects the last ExecuteQuery or Update and is 0 before either has run.
            get { return m_GridCollection.Count; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_GridCollection.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Flattens depth-first: each node is yielded before its contents, and only Category nodes
        /// are descended into, recursively. For children [A (Category with x, y), F (Folder with
        /// z), B] the sequence is A, x, y, F, B, because folders list their own children through
        /// their own collection.
        /// </summary>
        private IEnumerable<ILibNode> FlattenCollection(ILibNodeCollection collection)
        {
            foreach (var node in collection.Children)
            {
                yield return node;

                if (node.Type == LibNodeType.Category)
                {
                    // The cast relies on every Category node being an ILibStructureNode.
                    foreach (var child in FlattenCollection((ILibStructureNode)node))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
