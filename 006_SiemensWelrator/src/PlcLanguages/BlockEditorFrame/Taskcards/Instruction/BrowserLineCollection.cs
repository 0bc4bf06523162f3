using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// Collection of BrowserLine GUI elements.
    /// </summary>
    internal class BrowserLineCollection : IDomainGridObjectCollection, IList, IDomainGridObjectCollectionEvents
    {
        #region members
        private GuiNodeLine[] m_Elements;
        private readonly List<BrowserLine> m_BrowserLineList = new List<BrowserLine>();
        private bool m_IsInitialized;
        private bool m_IsDisposed;

        private IDomainGridObjectCollectionContext m_Context;
        private int m_SuspendCounter;
        private readonly Queue<KeyValuePair<DomainGridObjectCollectionEventHandler, DomainGridObjectCollectionEventArgs>> m_SuspendedEvents = new Queue<KeyValuePair<DomainGridObjectCollectionEventHandler, DomainGridObjectCollectionEventArgs>>();
        #endregion members

        #region construction
        /// <summary>
        /// Simple c'tor
        /// </summary>
        /// <param name="control">Instruction browser</param>
        /// <param name="parent">Browser line of which <paramref name="elements"/> are child nodes</param>
        /// <param name="elements">GUI elements</param>
        public BrowserLineCollection(InstructionBrowser control, BrowserLine parent, GuiNodeLine[] elements)
        {
            Control = control;
            Parent = parent;
            m_Elements = elements;
        }
        #endregion construction

        #region private properties
        private InstructionBrowser Control
        {
            get; set;
        }

        private BrowserLine Parent
        {
            get; set;
        }
        #endregion private properties

        #region public properties

        /// <summary>
        /// Get the instruction browser line for a specific index..
        /// </summary>
        /// <param name="index">Index of the instruction browser line.</param>
        /// <returns>instructionBrowser line object.</returns>
        public BrowserLine this[int index]
        {
            get { return m_BrowserLineList[index]; }
        }

        /// <summary>
        /// Collection disposed or not.
        /// </summary>
        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }
        #endregion public properties

        #region public methods

        /// <summary>
        /// Refresh the collection with a new set of elements.
        /// </summary>
        /// <param name="children">New child elements.</param>
        public void UpdateElements(GuiNodeLine[] children)
        {
            m_Elements = children;
            FilterElements();
        }
        #endregion public methods

        #region private methods

        private void FilterElements()
        {
            // Removal notifications go from the last index down so each reported index is still
            // valid in the grid's view while earlier rows remain.
            for (int i = m_BrowserLineList.Count - 1; i >= 0; i--)
                this.OnObjectRemovedFromCollection(this, new DomainGridObjectCollectionEventArgs(i, true));

            // Old lines are disposed so they detach from their GUI nodes' version events before
            // being discarded.
            foreach (var oldValue in m_BrowserLineList)
            {
                oldValue.Dispose();
            }

            m_BrowserLineList.Clear();

            // Lines are rebuilt from scratch on every refresh; no existing line is reused.
            var lines = CreateLinesFromGuiNodes(m_Elements);
            m_BrowserLineList.AddRange(lines);
            for (int i = 0; i < m_BrowserLineList.Count; i++)
            {
                // Every add except the last is flagged as pending, so the grid can defer redraw
                // until the final row arrives; for three lines the flags are true, true, false.
                bool pendingchanges = i < (m_BrowserLineList.Count - 1);
                this.OnObjectAddedToCollection(this, new DomainGridObjectCollectionEventArgs(i, pendingchanges));
            }

            m_IsInitialized = true;
        }

        private List<BrowserLine> CreateLinesFromGuiNodes(IEnumerable<IGuiNode> lines)
        {
            List<BrowserLine> ret = new List<BrowserLine>();
            // A null element array gives an empty collection rather than an error.
            if (null == lines)
                return ret;

            // Nodes that are neither structure nor element lines are skipped without a row.
            foreach (GuiNodeLine node in lines)
            {
                GuiStructureNodeLine category = node as GuiStructureNodeLine;
                if (category != null)
                {
                    // Structure nodes are checked first; each new line gets the collection's
                    // parent line as its parent.
                    ret.Add(new BrowserLineStructure(Control, Parent, category));
                    continue;
                }

                GuiElementNodeLine element = node as GuiElementNodeLine;
                if (element != null)
                {
                    ret.Add(new BrowserLineElement(Control, Parent, element));
                }
            }

            return ret;
        }

        private void OnObjectAddedToCollection(object sender, DomainGridObjectCollectionEventArgs e)
        {
            if(ObjectAddedToCollectionEvent != null)
            {
                if (m_SuspendCounter == 0)
                {
                    ObjectAddedToCollectionEvent(sender, e);
                }
                else
                {
                    m_SuspendedEvents.Enqueue(new KeyValuePair<DomainGridObjectCollectionEventHandler, DomainGridObjectCollectionEventArgs>(ObjectAddedToCollectionEvent, e));
                }
            }
        }

        private void OnObjectRemovedFromCollection(object sender, DomainGridObjectCollectionEventArgs e)
        {
            if (ObjectRemovedFromCollectionEvent != null)
            {
                if (m_SuspendCounter == 0)
                {
                    ObjectRemovedFromCollectionEvent(sender, e);
                }
                else
                {
                    m_SuspendedEvents.Enqueue(new KeyValuePair<DomainGridObjectCollectionEventHandler, DomainGridObjectCollectionEventArgs>(ObjectRemovedFromCollectionEvent, e));
                }
            }
        }

        #endregion private methods

        #region Implementation of IEnumerable

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An enumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_BrowserLineList.GetEnumerator();
        }
        #endregion Implementation of IEnumerable

        #region Implementation of System.Collections.ICollection

        /// <summary>
        /// Copies the elements of the <see cref="IList"/> to an <see cref="Array"/>, starting at a particular index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional array that is the destination of the elements copied from <see cref="IList"/>.
        /// The array must have zero-based indexing.
        /// </param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)m_BrowserLineList).CopyTo(array, index);
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="ICollection"/>.
        /// </summary>
        public int Count
        {
            get
            {
                return m_BrowserLineList.Count;
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the <see cref="ICollection"/>.
        /// </summary>
        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)m_BrowserLineList).SyncRoot;
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the <see cref="ICollection"/> is synchronized (thread safe).
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)m_BrowserLineList).IsSynchronized; }
        }
        #endregion Implementation of System.Collections.ICollection

        #region Implementation of System.Collections.IList

        /// <summary>
        /// Adds an item to the <see cref="IList"/>.
        /// </summary>
        /// <param name="value">The value to add to the <see cref="IList"/>.</param>
        /// <returns>The position into which the new element was inserted, or -1 to indicate that the item was not inserted into the collection,</returns>
        int IList.Add(object value)
        {
            BrowserLine instructionBrowserLine = value as BrowserLine;
            if (instructionBrowserLine != null)
            {
                int index = m_BrowserLineList.Count;
                m_BrowserLineList.Add(instructionBrowserLine);
                return index;
            }
            return -1;
        }

        /// <summary>
        /// Returns whether the <see cref="IList"/> contains a specific item.
        /// </summary>
        /// <param name="value">The value to locate in the <see cref="IList"/>.</param>
        /// <returns>true if the <see cref="IList"/> contains the value; otherwise, false.</returns>
        bool IList.Contains(object value)
        {
            BrowserLine instructionBrowserLine = value as BrowserLine;
            return instructionBrowserLine != null && m_BrowserLineList.Contains(instructionBrowserLine);
        }
        /// <summary>
        /// Removes all items from the <see cref="IList"/>
        /// </summary>
        void IList.Clear()
        {
            m_BrowserLineList.Clear();
        }

        /// <summary>
        /// Gets the index value of specific business object in the <see cref="IList"/>.
        /// </summary>
        /// <param name="value">The value to find.</param>
        /// <returns>The index within the <see cref="IList"/>, if item was found; otherwise, -1.</returns>
        int IList.IndexOf(object value)
        {
            BrowserLine instructionBrowserLine = value as BrowserLine;
            if (instructionBrowserLine != null)
            {
                return m_BrowserLineList.IndexOf(instructionBrowserLine);
            }
            return -1;
        }
        /// <summary>
        /// Inserts an instruction browser line to the <see cref="IList"/> at the specified index
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The value to insert into the <see cref="IList"/>.</param>
        void IList.Insert(int index, object value)
        {
            BrowserLine instructionBrowserLine = value as BrowserLine;
            if (instructionBrowserLine != null)
            {
                m_BrowserLineList.Insert(index, instructionBrowserLine);
            }
        }

        /// <summary>
        /// Removes a specific value from the <see cref="IList"/>.
        /// </summary>
        /// <param name="value">The value to remove from the <see cref="IList"/>.</param>
        void IList.Remove(object value)
        {
            BrowserLine instructionBrowserLine = value as BrowserLine;
            if (instructionBrowserLine != null)
            {
                m_BrowserLineList.Remove(instructionBrowserLine);
            }
        }

        /// <summary>
        /// Removes the <see cref="IList"/> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        void IList.RemoveAt(int index)
        {
            m_BrowserLineList.RemoveAt(index);
        }
        /// <summary>
        /// Gets or sets the <see cref="Object"/> at the specified index.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return m_BrowserLineList[index];
            }

            set
            {
                BrowserLine instructionBrowserLine = value as BrowserLine;
                if (instructionBrowserLine != null)
                {
                    m_BrowserLineList[index] = instructionBrowserLine;
                }
            }
        }

        /// <summary>
        /// Gets whether or not the <see cref="IList"/> is read-only.
        /// </summary>
        bool IList.IsReadOnly
        {
            get
            {
                return ((IList)m_BrowserLineList).IsReadOnly;
            }
        }
        /// <summary>
        /// Gets whether or not the <see cref="IList"/> has a fixed size.
        /// </summary>
        bool IList.IsFixedSize
        {
            get
            {
                return ((IList)m_BrowserLineList).IsFixedSize;
            }
        }

        /// <summary>
        /// Gets the <see cref="IDomainGridObject"/> with the specified index.
        /// </summary>
        IDomainGridObject IDomainGridObjectCollection.this[int index]
        {
            get
            {
                return m_BrowserLineList[index];
            }
        }
        #endregion Implementation of System.Collections.IList

        #region Implementation of IDomainGridObjectCollection

        /// <summary>
        /// Populates the collection with items.
        /// </summary>
        public void ExecuteQuery()
        {
            // Queries run once until Context, Filter or SortCondition reset the flag;
            // UpdateElements rebuilds regardless.
            if (m_IsInitialized)
                return;

            FilterElements();
            this.m_IsInitialized = true;
        }

        /// <summary>
        /// Creating new items is not supported.
        /// </summary>
        /// <returns>Always <see langword="null"/>.</returns>
        public IDomainGridObject CreateNewItem(int index)
        {
            return null;
        }

        /// <summary>
        /// Creating new items is not supported.
        /// </summary>
        /// <returns>Always <see langword="null"/>.</returns>
        public IDomainGridObject CreateNewItem(int index, string attributeId, object value)
        {
            return null;
        }

        /// <summary>
        /// Indicates whether a new item can be created with a special attribute value
        /// </summary>
        /// <param name="index">Index of the new item.</param>
        /// <param name="attributeId">Attribute ID.</param>
        /// <returns>whether a new item can be created with a special attribute value</returns>
        public bool IsAttributeSupported4NewItem(int index, string attributeId)
        {
            return false;
        }

        /// <summary>
        /// Indicates whether the attribute of a new item of this collection is read-only or not
        /// </summary>
        /// <param name="index">Index of the new item.</param>
        /// <param name="attributeId">Attribute ID.</param>
        /// <returns>Whether a new item can be created with a special attribute value as read-only</returns>
        public bool IsAttributeReadOnly4NewItem(int index, string attributeId)
        {
            return false;
        }

        /// <summary>
        /// Gets the type of the attribute
        /// </summary>
        /// <param name="index">Index of the new item.</param>
        /// <param name="attributeId">Attribute ID.</param>
        /// <returns>The type of the attribute</returns>
        public Type GetAttributeType4NewItem(int index, string attributeId)
        {
            return null;
        }

        /// <summary>
        /// Returns all possible attribute values of a certain new item
        /// </summary>
        /// <param name="index">Index of the new item.</param>
        /// <param name="attributeId">Attribute ID.</param>
        /// <returns>All possible attribute values of a certain new item</returns>
        public IList GetSupportedAttributeValues4NewItem(int index, string attributeId)
        {
            return null;
        }

        /// <summary>
        /// Lookup a business object by id.
        /// </summary>
        /// <param name="id">Business object id.</param>
        /// <returns>The business object or <see langword="null"/> if not found.</returns>
        public IDomainGridObject Lookup(object id)
        {
            return null;
        }
        /// <summary>
        /// Removes a business object from the collection instance.
        /// </summary>
        /// <param name="value">Business object to remove.</param>
        public void Remove(IDomainGridObject value)
        {
            BrowserLine gridObject = value as BrowserLine;
            if (gridObject != null)
            {
                m_BrowserLineList.Remove(gridObject);
            }
        }
        /// <summary>
        /// Determines whether the collection contains a specific value.
        /// </summary>
        /// <param name="value">The business object to locate in the collection.</param>
        /// <returns><see langword="true"/> if the object is found in the collection; otherwise, <see langword="false"/>.</returns>
        public bool Contains(IDomainGridObject value)
        {
            BrowserLine gridObject = value as BrowserLine;
            return gridObject != null && m_BrowserLineList.Contains(gridObject);
        }
        /// <summary>
        /// Determines the index of a specific business object in the collection.
        /// </summary>
        /// <param name="value">The business object to locate in the collection.</param>
        /// <returns>The index of value if found in the list; otherwise, -1.</returns>
        public int IndexOf(IDomainGridObject value)
        {
            BrowserLine gridObject = value as BrowserLine;
            if (gridObject != null)
            {
                return m_BrowserLineList.IndexOf(gridObject);
            }
            return -1;
        }

        /// <summary>
        /// Copies the buisness object references to an array.
        /// </summary>
        /// <param name="array">The array to copy the business object references to.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        public void CopyTo(IDomainGridObject[] array, int index)
        {
            if (null == array) { throw new ArgumentNullException(nameof(array)); }

            // Copies list item i to array slot index + i; copying stops at whichever end comes
            // first.
            for (int i = 0; index + i < array.Length && i < m_BrowserLineList.Count; ++i)
            {
                array[index + i] = m_BrowserLineList[i];
            }
        }

        /// <summary>
        /// Recursively searches the hierarchy for the element.
        /// </summary>
        /// <param name="value">Either a BrowserLine or its GuiNode's path</param>
        /// <returns>It's index, or -1, if not found</returns>
        public int FindDeep(object value)
        {
            BrowserLine browserLine = value as BrowserLine;
            if (browserLine != null)
            {
                // Walks up from the given line, so a descendant of a row resolves to the index of
                // the ancestor row held in this collection.
                for (BrowserLine browsers = browserLine; browsers != null; browsers = browsers.Parent)
                {
                    if (m_BrowserLineList.Contains(browsers))
                        return m_BrowserLineList.IndexOf(browsers);
                }
                return -1;
            }

            string[] path = value as string[];
            if (path != null)
            {
                // The root collection has no parent line and accepts any path, since an empty
                // ancestor path is a prefix of every non-empty path.
                string[] ancestorPath = Parent != null ? Parent.NavigationPath : new string[0];

                // Rejects paths outside this subtree before querying, so no children are built for
                // them.
                if (!IsPathAncestor(ancestorPath, path))
                    return -1;

                // Makes sure rows exist before searching; this can trigger the first population of
                // the collection.
                ExecuteQuery();
                for (int i = 0; i < m_BrowserLineList.Count; i++)
                {
                    string[] childPath = m_BrowserLineList[i].NavigationPath;

                    // A row matches when it is the target itself or one of its ancestors, so the
                    // caller can descend further from that row.
                    if (IsPathAncestor(childPath, path)
                        || IsPathEqual(childPath, path))
                        return i;
                }
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Determines whether a navigation path is an ancestor of another, possibly longer, navigation path
        /// </summary>
        /// <param name="path">Possible ancestor path.</param>
        /// <param name="relative">Path to compare with.</param>
        /// <returns>True, if ancestry detected</returns>
        public static bool IsPathAncestor(string[] path, string[] relative)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (relative == null)
                throw new ArgumentNullException(nameof(relative));

            // Strict ancestry: an equal-length path is not an ancestor; for example ["A"] is an
            // ancestor of ["A","B"] but not of ["A"].
            if (path.Length >= relative.Length)
                return false;

            for (int i = 0; i < path.Length; i++)
            {
                // Segments are compared ordinally and case-sensitively.
                if (!string.Equals(path[i], relative[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether 2 navigation paths are equal
        /// </summary>
        /// <param name="path">First path.</param>
        /// <param name="relative">Second path.</param>
        /// <returns>True, if the paths are equal</returns>
        public static bool IsPathEqual(string[] path, string[] relative)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (relative == null)
                throw new ArgumentNullException(nameof(relative));

            if (path.Length != relative.Length)
                return false;

            for (int i = 0; i < path.Length; i++)
            {
                if (!string.Equals(path[i], relative[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gets/sets the context for the collection
        /// </summary>
        public object Context
        {
            get
            {
                return m_Context;
            }
            set
            {
                // A context not implementing the expected interface is stored as null.
                m_Context = value as IDomainGridObjectCollectionContext;
                // Changing the context forces the next ExecuteQuery to rebuild the rows.
                m_IsInitialized = false;
            }
        }

        /// <summary>
        /// Gets/sets the filter for the collection
        /// </summary>
        public object Filter
        {
            get
            {
                return null;
            }
            set
            {
                // The value is not stored; setting it only forces the next ExecuteQuery to
                // rebuild.
                m_IsInitialized = false;
            }
        }

        /// <summary>
        /// Gets/sets the sort condition for the collection (for example ascending by 'ProjectName')
        /// </summary>
        public object SortCondition
        {
            get
            {
                return null;
            }
            set
            {
                // The value is not stored; setting it only forces the next ExecuteQuery to
                // rebuild.
                m_IsInitialized = false;
            }
        }
        #endregion Implementation of IDomainGridObjectCollection

        #region Implementation of IDomainGridObjectCollectionEvents
        /// <summary>
        /// Suppresses all list updates of the current object.
        /// </summary>
        public void SuspendEvents()
        {
            m_SuspendCounter++;
        }
        /// <summary>
        /// Resumes all list updates of the current object and raises the updates which have been suppressed in between.
        /// </summary>
        public void ResumeEvents()
        {
            // Same nesting rule as for single lines: queued add and remove notifications are
            // replayed only when the outermost resume is reached.
            m_SuspendCounter--;
            if (m_SuspendCounter == 0)
            {
                while (m_SuspendedEvents.Count > 0)
                {
                    var event_ = m_SuspendedEvents.Dequeue();
                    if (event_.Key != null)
                    {
                        event_.Key(this, event_.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Fires when an object was added to the collection.
        /// </summary>
        public event DomainGridObjectCollectionEventHandler ObjectAddedToCollectionEvent;

        /// <summary>
        /// Fires when an object was removed from the collection.
        /// </summary>
        public event DomainGridObjectCollectionEventHandler ObjectRemovedFromCollectionEvent;
        #endregion Implementation of IDomainGridObjectCollectionEvents

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose redirection
        /// </summary>
        /// <param name="disposing">did you already dispose?</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (BrowserLine browserLine in m_BrowserLineList)
                {
                    browserLine.Dispose();
                }
                m_BrowserLineList.Clear();
                // Marks the collection so a structure line creates a fresh one the next time its
                // children are requested.
                m_IsDisposed = true;
            }
        }

        /// <summary>
        /// Call base class implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
