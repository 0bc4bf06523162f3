/*
 * Business logic for a software bracket core object. It exposes the bracket's linked element
 * objects as ISWBracketItem wrappers, adds and removes those links, and raises
 * BracketItemsCollectionChanged after each change. As a move hook, it moves the linked items
 * together with the bracket when the move covers the transitive closure, and it re-links items
 * whose links the move dropped. As a can-move hook, it allows a move only if each linked item has
 * exactly one parent bracket group. Host stays null until Initialize is called, and
 * SWBracketBLFactory creates one instance per core object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.SoftwareBracket;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.SoftwareBracket
{
    /// <summary>
    /// Implementation of interface <see cref="ISWBracketImplementation"/>.
    /// </summary>
    internal sealed class SWBracketBL : IBusinessLogicObject, IServiceProvider, ISWBracketImplementation, ISWBracket, IMoveHook, ICanMoveHook
    {
        private readonly ICoreObject m_CoreObject;
        private readonly int m_ServiceCookie;

        /// <summary>
        /// Private backing event; the explicit ISWBracket event forwards its subscriptions here.
        /// </summary>
        private event EventHandler<EventArgs> BracketItemsCollectionChanged;
        /// <summary>
        /// Null until ISWBracketImplementation.Initialize assigns it.
        /// </summary>
        private ISWBracketHost m_BracketHost;

        public SWBracketBL(ICoreObject coreObject, int serviceCookie)
        {
            m_CoreObject = coreObject;
            m_ServiceCookie = serviceCookie;
        }

        #region IBusinessLogicObject members

        /// <summary>
        /// The core object is fixed at construction; assigning it throws NotSupportedException.
        /// </summary>
        ICoreObject IBusinessLogicObject.CoreObject
        {
            get
            {
                return m_CoreObject;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region IServiceProvider members

        /// <summary>
        /// IBusinessLogicObject and ISWBracket are answered with this instance. Each
        /// ISWBracketOfflineOnlineStatus request builds a new status object, and any other type
        /// gives null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IBusinessLogicObject))
            {
                return this;
            }
            if (serviceType == typeof(ISWBracket))
            {
                return this;
            }
            if (serviceType == typeof(ISWBracketOfflineOnlineStatus))
            {
                return GetSWBracketOfflineOnlineStatus(this);
            }
            return null;
        }

        #endregion

        #region ISWBracket Members

        event EventHandler<EventArgs> ISWBracket.BracketItemsCollectionChanged
        {
            // Null handlers are ignored silently instead of being added or removed.
            add
            {
                if (value == null)
                {
                    return;
                }

                BracketItemsCollectionChanged += value;
            }
            remove
            {
                if (value == null)
                {
                    return;
                }

                BracketItemsCollectionChanged -= value;
            }
        }

        ISWBracketHost ISWBracket.Host
        {
            get
            {
                return m_BracketHost;
            }
        }

        /// <summary>
        /// Computed from the core object on each read; nothing is cached.
        /// </summary>
        Guid ISWBracket.OriginatorId
        {
            get
            {
                return SWBracketModelDependencies.BracketOriginatorID(m_CoreObject);
            }
        }

        /// <summary>
        /// This is a lazy iterator: the deletion check and the link query run when enumeration
        /// starts, not when the property is read. A bracket being deleted yields no items. Each
        /// enumeration wraps every linked object in a new SWBracketEntry, and the linked collection
        /// is disposed when enumeration ends or is abandoned.
        /// </summary>
        IEnumerable<ISWBracketItem> ISWBracket.Items
        {
            get
            {
                if (m_CoreObject.IsDeleting || m_CoreObject.IsDeleted)
                {
                    yield break;
                }
                using (ICoreObjectCollection entries = m_CoreObject.GetLinkedObjects(SWBracketModelDependencies.RelationIDBracketToBracketElements))
                {
                    foreach (ICoreObject entry in entries.Cast<ICoreObject>())
                    {
                        yield return new SWBracketEntry(this, entry);
                    }
                }
            }
        }

        /// <summary>
        /// The item must belong to this exact bracket instance, compared by reference. Its link is
        /// then found by object id; if no link matches, nothing is removed and no event is raised.
        /// </summary>
        void ISWBracket.RemoveBracketItem(ISWBracketItem entryToRemove)
        {
            if (entryToRemove == null)
            {
                throw new ArgumentNullException(nameof(entryToRemove));
            }

            if (!object.ReferenceEquals(entryToRemove.Bracket, this))
            {
                throw new ArgumentException("The bracket-item does not belong to the current bracket!");
            }

            using (ICoreObjectCollection links = m_CoreObject.GetLinkedObjects(SWBracketModelDependencies.RelationIDBracketToBracketElements))
            {
                ICoreObject entryToBeRemoved = links.Cast<ICoreObject>().Where(a => a.Id == entryToRemove.EntryObjectID).FirstOrDefault();
                if (entryToBeRemoved != null)
                {
                    m_CoreObject.RemoveLink(SWBracketModelDependencies.RelationIDBracketToBracketElements, entryToBeRemoved);
                    if (BracketItemsCollectionChanged != null)
                    {
                        BracketItemsCollectionChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Links the description's core object, raises the change event after the link exists, and
        /// returns a fresh wrapper for that object.
        /// </summary>
        ISWBracketItem ISWBracket.AddBracketItem(SWBracketAddDescription descriptionOfItemToAdd)
        {
            if (descriptionOfItemToAdd == null)
            {
                throw new ArgumentNullException(nameof(descriptionOfItemToAdd));
            }

            ICoreObject itemCoreObject = descriptionOfItemToAdd.ItemCore;
            m_CoreObject.AddLink(SWBracketModelDependencies.RelationIDBracketToBracketElements, itemCoreObject);

            SWBracketEntry bracketItem = new SWBracketEntry(this, itemCoreObject);

            if (BracketItemsCollectionChanged != null)
            {
                BracketItemsCollectionChanged(this, EventArgs.Empty);
            }

            return bracketItem;
        }
        #endregion

        #region ISWBracketImplementation members

        ICoreObject ISWBracketImplementation.CoreObject
        {
            get
            {
                return m_CoreObject;
            }
        }

        /// <summary>
        /// Element links are cleared first, then the bracket's own core object is deleted.
        /// </summary>
        void ISWBracketImplementation.Delete()
        {
            m_CoreObject.RemoveLinks(SWBracketModelDependencies.RelationIDBracketToBracketElements);
            m_CoreObject.Delete();
        }

        /// <summary>
        /// A null host throws ArgumentNullException; a later call replaces the earlier host.
        /// </summary>
        void ISWBracketImplementation.Initialize(ISWBracketHost bracketHost)
        {
            m_BracketHost = bracketHost ?? throw new ArgumentNullException(nameof(bracketHost));
        }

        #endregion

        #region IMoveHook Member

        public void OnMove(Action action, ICoreObject moveObject, ICopyContext copyContext)
        {
            // The hook acts only for a live move object and a TransitiveClosure scope; in every
            // other case the linked items are left where they are.
            if (moveObject.IsDeleting || moveObject.IsDeleted)
                return;
            if (copyContext.OperationScope != Scope.TransitiveClosure)
                return;

            using (var itemsToMove = m_CoreObject.GetLinkedObjects(SWBracketModelDependencies.RelationIDBracketToBracketElements))
            {
                if (itemsToMove.Count > 0)
                {
                    // The source folder is the aggregating folder of the moved object's parent; if
                    // there is none, the move fails with InvalidOperationException.
                    ICoreObject srcFolder = moveObject.GetParent().GetLinkedObject(FolderElementData.AggregatingFolder);
                    if (srcFolder == null)
                    {
                        throw new System.InvalidOperationException("No AggregatingFolder specified for the parent of the SWBracketBL");
                    }

                    // Move the contained objects according to bracket, but in the frame of the folder that holds the bracket.
                    ICoreContext context = moveObject.Context;
                    // The linked items are copied into an array before the move so the original
                    // set is still known afterwards.
                    var theCollection = itemsToMove.ToArray();
                    // All items are moved in one call to the copy context's target parent.
                    context.MoveObjects(theCollection, copyContext.TargetParent);

                    // The links are read again after the move. If fewer remain than were moved,
                    // each snapshot item whose id is no longer among them is linked again. For
                    // example, with three items moved and two still linked, the third is
                    // re-linked. Removing matched ids one at a time keeps repeated ids counted
                    // correctly.
                    List<ObjectId> itemsToMoveIds = itemsToMove.ToArray().Select(a => a.Id).ToList();
                    if (itemsToMoveIds.Count < theCollection.Length)
                    {
                        foreach (ICoreObject item in theCollection)
                        {
                            if (!itemsToMoveIds.Remove(item.Id))
                            {
                                m_CoreObject.AddLink(SWBracketModelDependencies.RelationIDBracketToBracketElements, item);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region ICanMoveHook Member

        public bool OnCanMove(Action action, ICoreObject moveObject, ICopyContext copyContext)
        {
            // A deleted or deleting move object is refused. Unlike OnMove, this check does not
            // look at the copy scope.
            if (moveObject.IsDeleting || moveObject.IsDeleted) return false;

            using (var entries = m_CoreObject.GetLinkedObjects(SWBracketModelDependencies.RelationIDBracketToBracketElements))
            {
                foreach (ICoreObject entry in entries)
                {
                    using (var entryparents = entry.GetLinkedObjects(BracketGroupForSWObjects.InRelations.ChildToParentBracketGroupForSwObjects))  // there should be only one bracket group
                    {
                        // An item with zero parent bracket groups, or with several, blocks the
                        // move. An empty bracket passes the loop and always allows it.
                        if (entryparents.Count != 1)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        #endregion

        #region Other methods
        /// <summary>
        /// Returns a new status object for the given bracket on every call.
        /// </summary>
        private ISWBracketOfflineOnlineStatus GetSWBracketOfflineOnlineStatus(ISWBracket swBracket)
        {
            return new SWBracketOfflineOnlineStatus(swBracket);
        }
        #endregion
    }

    /// <summary>
    /// Business logic factory for <see cref="SWBracketBL"/> class.
    /// </summary>
    internal sealed class SWBracketBLFactory : BusinessLogicDlc
    {
        /// <summary>
        /// Each call creates a new SWBracketBL bound to the given core object and cookie.
        /// </summary>
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject,
                                                                          int serviceCookie)
        {
            return new SWBracketBL(coreObject, serviceCookie);
        }
    }
}
