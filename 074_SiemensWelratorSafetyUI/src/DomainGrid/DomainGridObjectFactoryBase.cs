using System.Collections.Generic;
using System;

using Siemens.Welrator.Safety.Interface;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
    /// <summary>
    /// Base class for all In-Memory IDomainGridObjectFactory implementations.
    /// </summary>
    internal abstract class DomainGridObjectFactoryBase : AbstractDlc, IDomainGridObjectFactory
    {
        /// <summary>
        /// One list is reused by every call. GetAllElements returns this same instance, so a later
        /// call overwrites any list a caller still holds.
        /// </summary>
        List<IDomainGridObject> m_DomainGridObjectList = new List<IDomainGridObject>();

        /// <summary>
        /// Implementation of the IDomainGridObjectFactory::CreateSortCondition() method.
        /// This factory does not support sorting.
        /// </summary>
        /// <param name="sortOrders">The sortOrders.</param>
        /// <param name="context">The context in question.</param>
        /// <param name="policy">The policy in question.</param>
        /// <returns>Returns null.</returns>
        object IDomainGridObjectFactory.CreateSortCondition(SortOrder[] sortOrders, object context, string policy)
        {
            return null;
        }

        /// <summary>
        /// Implementation of the IDomainGridObjectFactory::GetRootItems() method.
        /// </summary>
        /// <param name="context">The context in question.</param>
        /// <param name="policy">The filter policy in question. </param>
        /// <param name="domainGridContext">The context in question.</param>
        /// <returns>Returns the root items of the domain in question.</returns>
        IDomainGridObjectCollection IDomainGridObjectFactory.GetRootItems(object context, string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return OnGetRootItems(context);
        }

        /// <summary>
        /// Implementation of the IDomainGridObjectFactory::Initialize() method.
        /// </summary>
        /// <param name="policy">The policy in question.</param>
        void IDomainGridObjectFactory.Initialize(string policy)
        {
            OnInitialize();
        }

        /// <summary>
        /// Implementation of the IDomainGridObjectFactory::IsResponsibleForItem() method.
        /// </summary>
        /// <returns>Always returns true.</returns>
        bool IDomainGridObjectFactory.IsResponsibleForItem(IDomainGridObject item)
        {
            return true;
        }

        /// <summary>
        /// Implementation of the IDomainGridObjectFactory::Lookup() method.
        /// </summary>
        /// <param name="context">The context in question.</param>
        /// <param name="id">The ID in question.</param>
        /// <returns>Returns the lookup item.</returns>
        IDomainGridObject IDomainGridObjectFactory.Lookup(object context, object id)
        {
           return OnLookup(context, id);
        }

        protected override void OnPreDetach()
        {
            // After detach the list is null, and GetAllElements throws a NullReferenceException if
            // it is called.
            m_DomainGridObjectList = null;
        }

        /// <summary>
        /// Gets all elements of the collection in a list.
        /// </summary>
        /// <param name="rootCollection">The root collection.</param>
        /// <param name="onlyVisibleNodes">Whether or not only visible nodes are in the list.</param>
        /// <returns>Returns the list.</returns>
        protected List<IDomainGridObject> GetAllElements(IDomainGridObjectCollection rootCollection, bool onlyVisibleNodes)
        {
            m_DomainGridObjectList.Clear();

            if (rootCollection != null)
            {
                GetDomainGridObjectList(rootCollection, onlyVisibleNodes);
            }

            return m_DomainGridObjectList;
        }

        /// <summary>
        /// Gets the list of domain grid objects in the collection.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="onlyVisibleNodes">Whether or not only visible nodes are in the list.</param>
        private void GetDomainGridObjectList(IDomainGridObjectCollection collection, bool onlyVisibleNodes)
        {
            // "DoNotCreateChilds" walks only children that already exist, which are the nodes
            // shown so far. "DoCreateChilds" builds the full tree.
            string policy = onlyVisibleNodes ? "DoNotCreateChilds" : "DoCreateChilds";

            foreach (IDomainGridObject obj in collection)
            {
                // Order is depth-first preorder: each parent is added before its descendants.
                m_DomainGridObjectList.Add(obj);

                if (obj.IsStructured)
                {
                    IDomainGridObjectCollection sub = obj.GetChildren(policy, null);
                    if (sub != null && sub.Count != 0)
                    {
                        GetDomainGridObjectList(sub, onlyVisibleNodes);
                    }
                }
            }
        }

        /// <summary>
        /// A virtual method to implement. Gets the root items.
        /// </summary>
        /// <param name="context">The context in question.</param>
        /// <returns>The root items of the domain in question.</returns>
        abstract protected IDomainGridObjectCollection OnGetRootItems(object context);

        /// <summary>
        /// A virtual method to implement. Initializes the factory.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// A virtual method to implement. Lookups an object.
        /// </summary>
        /// <param name="context">The context in question.</param>
        /// <param name="id">The ID in question.</param>
        /// <returns>The lookup item.</returns>
        protected virtual IDomainGridObject OnLookup(object context, object id)
        {
            IDomainGridContext domainGridTreeContext = context as IDomainGridContext;

            if (domainGridTreeContext == null)
            {
                throw new InvalidOperationException("The context object is not of type IDomainGridContext!");
            }

            // This searches the full tree, creating children as needed. The first node whose id
            // string matches wins. A null id, or a node with a null Id, throws a
            // NullReferenceException on ToString.
            foreach (IDomainGridObject item in GetAllElements(domainGridTreeContext.RootNodes, false))
            {
                if (item.Id.ToString().Equals(id.ToString()))
                {
                    return item;
                }
            }

            return null;
        }
   }
}
