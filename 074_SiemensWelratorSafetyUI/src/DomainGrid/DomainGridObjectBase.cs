/*
 * Wraps one node of type T as a tree-grid row, routing most IDomainGridObject members to protected
 * On... hooks that derived classes fill in and answering the rest with fixed values or
 * NotSupportedException. The expanded state is not kept on the object: IsExpanded reads and writes
 * the string form of OnId in the context's ExpandedNodeStorage list, so all objects sharing a
 * context and an id share one state, and the context's expand and collapse methods change it too.
 * Children are assigned once through the protected setter and released either by Dispose or when a
 * collection whose Root is this item calls OnChildCollectionDisposed.
 */
using System;
using System.Collections;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
    /// <summary>
    /// Represents a generic domain grid object.
    /// Should only be derived from this class and not from DomainGridObject
    /// There is no chance to fetch the data (name/icon) from the wrapped 
    /// node in a central manner because of the different interfaces in the hierarchical structure
    /// </summary>
    abstract class DomainGridObjectBase<T> : IDomainGridObject,  IDomainGridObjectHierarchy, IChildCollectionDisposed, IServiceProvider, IDisposable
    {
        #region Privates

        private readonly T m_WrappedNode;
        private readonly IDomainGridObject m_ParentItem;
        private IDomainGridObjectCollection m_Children;
        private IDomainGridContext m_ContextObject;
        private bool m_Disposed;
        #endregion

        #region Constructor
        /// <summary>
        /// Chains with a null parent, so the default OnIsRoot reports true for items built this
        /// way.
        /// </summary>
        protected DomainGridObjectBase(T wrappedNode, IDomainGridContext contextObject)
            : this(wrappedNode, contextObject, null)
        {

        }
        /// <summary>
        /// A null parentItem makes the item a root under the default OnIsRoot; the context is
        /// stored directly here, so OnSetContext is not called during construction.
        /// </summary>
        protected DomainGridObjectBase(T wrappedNode, IDomainGridContext contextObject, IDomainGridObject parentItem)
        {
            m_WrappedNode = wrappedNode;
            m_ContextObject = contextObject;
            m_ParentItem = parentItem;
            m_Disposed = false;
        }
        #endregion

        #region Internal

        /// <summary>
        /// The wrapped object 
        /// </summary>
        public T WrappedNode { get { return m_WrappedNode; } }

        public IDomainGridContext DomainGridContext 
        { 
            get
            {
                return m_ContextObject;
            }
            set
            {
                // The field is stored before OnSetContext runs, so an override sees the new
                // context through DomainGridContext.
                m_ContextObject = value;
                OnSetContext();
            }
        }

        /// <summary>
        /// Gets the parent item
        /// </summary>
        protected IDomainGridObject ParentItem { get { return m_ParentItem; } }

        /// <summary>
        /// Contains the children of this item
        /// </summary>
        protected IDomainGridObjectCollection Children
        {
            get
            {
                return m_Children;
            }
            set
            {
                // Assignment only takes effect while no children are held; a second assignment is
                // silently ignored until OnChildCollectionDisposed or Dispose resets the field to
                // null.
                if (m_Children == null) m_Children = value;
            }
        }

        #endregion Internal

        #region IChildCollectionDisposed implementation
        /// <summary>
        /// The collection base's Dispose calls this on its Root, so the list is emptied and the
        /// reference dropped, which lets the Children setter accept a fresh collection afterwards.
        /// </summary>
        void IChildCollectionDisposed.OnChildCollectionDisposed()
        {
            if (m_Children != null)
            {
                ((IList)m_Children).Clear();
                m_Children = null;
            }
        }
        #endregion

        #region Implementation of IDomainGridObject
        void IDomainGridObject.Delete()
        {
            throw new NotSupportedException();
        }

        long IDomainGridObject.ErrorState
        {
            get { return 0; }
        }

        object IDomainGridObject.GetAttribute(string attributeId)
        {
            return OnGetAttribute(attributeId);
        }

        long IDomainGridObject.GetAttributeState(string attributeId)
        {
            return OnGetAttributeState(attributeId);
        }

        Type IDomainGridObject.GetAttributeType(string attributeId)
        {
            throw new NotSupportedException();
        }

        string IDomainGridObject.GetCascadedTooltip(string attributeId)
        {
            return string.Empty;
        }

        /// <summary>
        /// The policy string is passed on to OnGetChildren; the collection context argument is not
        /// used.
        /// </summary>
        IDomainGridObjectCollection IDomainGridObject.GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return OnGetChildren(policy);
        }

        string IDomainGridObject.GetStringAttribute(string attributeId)
        {
            return null;
        }

        IList IDomainGridObject.GetSupportedAttributeValues(string attributeId)
        {
            throw new NotSupportedException();
        }

        string IDomainGridObject.GetTooltip(string attributeId)
        {
            return OnGetTooltip(attributeId);
        }

        /// <summary>
        /// Returns the identifier of the wrapped node.
        /// </summary>
        object IDomainGridObject.Id
        {
            get 
            {
                // Comes from OnId, which is null unless a derived class overrides it.
                return OnId; 
            }
        }

        bool IDomainGridObject.IsAttributeReadOnly(string attributeId)
        {
            return OnIsAttributeReadOnly(attributeId);
        }

        bool IDomainGridObject.IsAttributeSupported(string attributeId)
        {
            return OnIsAttributeSupported(attributeId);
        }

        bool IDomainGridObject.IsCategory
        {
            get { return false;  }
        }

        bool IDomainGridObject.IsEmptyRow
        {
            get { return false; }
        }

        bool IDomainGridObject.IsReadOnly
        {
            get { return OnIsReadOnly;  }
        }

        bool IDomainGridObject.IsRoot
        {
            get { return OnIsRoot; }
        }

        bool IDomainGridObject.IsStructureReadOnly
        {
            get { return OnIsStructureReadOnly; }
        }

        bool IDomainGridObject.IsStructured
        {
            get { return OnIsStructured; }
        }

        IDomainGridObject IDomainGridObject.ParentItem
        {
            get { return m_ParentItem; }
        }

        void IDomainGridObject.SetAttribute(string attributeId, object value)
        {
            throw new NotSupportedException();
        }

        void IDomainGridObject.SetAttributeState(string attributeId, long state)
        {
            throw new NotSupportedException();
        }

        void IDomainGridObject.SetStringAttribute(string attributeId, string value)
        {
            throw new NotSupportedException();
        }

        void IDomainGridObject.SetTooltip(string attributeId, string tooltipText)
        {
            throw new NotSupportedException();
        }


        object IServiceProvider.GetService(Type serviceType)
        {
            return OnGetService(serviceType);
        }
        #endregion

        #region Implementation of IDisposable

        void IDisposable.Dispose()
        {
            // Dispose(true) runs the cleanup once; later calls do nothing because m_Disposed is
            // then set.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        bool IDomainGridObjectHierarchy.IsExpanded
        {
            set
            {
                // Membership in the shared list is the whole state; the id is compared by its
                // ToString value, so OnId must not be null here.
                bool stateIsExpanded = m_ContextObject.ExpandedNodeStorage.Contains(OnId.ToString());

                // The list is changed only on a real change of state, which keeps each id in it at
                // most once. Example: id "7" absent, set true adds it; set true again leaves it;
                // set false removes it.
                if (stateIsExpanded && !value)
                {
                    m_ContextObject.ExpandedNodeStorage.Remove(OnId.ToString());
                }
                else if (!stateIsExpanded && value)
                {
                    m_ContextObject.ExpandedNodeStorage.Add(OnId.ToString());
                }
            }

            // Because the context's ExpandRootNode, ExpandAll and CollapseAll edit the same list,
            // their calls change what this getter returns without touching the item.
            get
            {
                // The expanded node list in the context of SCE is
                // already stored.
                return m_ContextObject.ExpandedNodeStorage.Contains(OnId.ToString());
            }
        }


        /// <summary>
        /// OnDispose runs first, while Children is still held, so an override can still reach it;
        /// then the list is cleared and dropped. With disposing false nothing happens, and
        /// m_Disposed stays false.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!m_Disposed)
                {
                    OnDispose();
                    // Cleanup the Children collection
                    if (m_Children != null)
                    {
                        // no Dispose() possible as long as this collection is needed in treegrid
                        ((IList)m_Children).Clear();
                        m_Children = null;
                    }
                    m_Disposed = true;
                }
            }
        }
        #region Virtuals

        /// <summary>
        /// A virtual method to get the service. Override this method for retrieving a service.
        /// </summary>
        /// <param name="serviceType">The type of the service.</param>
        /// <returns>The service object.</returns>
        protected abstract object OnGetService(Type serviceType);

        /// <summary>
        /// Represents whether this item is a root item, i.e. an item without parent item.
        /// </summary>
        protected virtual bool OnIsRoot { get { return m_ParentItem == null; } }

        /// <summary>
        /// Decides whether the context's ChangeNodeState, the collection's FindDeep and Dispose,
        /// and the factory's list walk look at this item's children.
        /// </summary>
        protected abstract bool OnIsStructured { get; }

        private bool OnIsStructureReadOnly
        {
            get { return false; }
        }

        private bool OnIsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Callers pass "DoNotCreateChilds" (collection Dispose, factory visible-only walk),
        /// "DoCreateChilds" (factory full walk) or an empty string (ChangeNodeState, FindDeep);
        /// ChangeNodeState and FindDeep use the result without a null check, so they need a
        /// non-null collection.
        /// </summary>
        protected abstract IDomainGridObjectCollection OnGetChildren(String policy);

        protected virtual bool OnIsAttributeSupported(string attributeId)
        {
            return false;
        }

        protected virtual bool OnIsAttributeReadOnly(string attributeId)
        {
            return false;
        }

        /// <summary>
        /// The context's ChangeNodeState casts Id to string, so an override used there must return
        /// a string; IsExpanded needs it non-null.
        /// </summary>
        protected virtual Object OnId { get { return null; } }

        protected virtual string OnGetTooltip(string attributeId)
        {
            return string.Empty;
        }

        /// <summary>
        /// The default state for every attribute is -1.
        /// </summary>
        protected virtual long OnGetAttributeState(string attributeId)
        {
            return -1;
        }

        protected virtual Object OnGetAttribute(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// A virtual method to implement. Addtional properties than can be injected when property context will be
        /// set.
        /// </summary>
        protected virtual void OnSetContext() { }

        /// <summary>
        /// Dispose resources. Is called, when item is about to be disposed.
        /// </summary>
        protected abstract void OnDispose();

        #endregion Virtuals
    }
}
