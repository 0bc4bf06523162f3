/*
 * Keeps a browse collection of TO proxy children up to date for one parent, which may be a
 * TOProxyBrowsableNode or a core object. The initial children come from
 * TOProxyBrowsingExtension.GetBrowsableChildrenCollection, and three sources change them
 * afterwards. A TO proxy link added to the parent rebuilds the whole list, deleted technological
 * data block proxy objects are removed by id, and a deleted TO proxy member removes one matching
 * column. Subscriptions are made in the constructor and removed in Dispose, and each handler does
 * nothing once the collection is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.UIL
{
    internal class TOProxyBrowsableCollection : BrowsableCollection
    {
        /// <summary>
        /// The member-deleted event is always detached; the notifications are unsubscribed only
        /// when a notification service was found.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_InterfaceEditorChanges.TOProxyMemberDeleted -= OnTOProxyMemberDeleted;
                if (m_NotificationService != null)
                {
                    m_NotificationService.UnsubscribeNotification(m_ObjectAddedNotificationId);
                    m_NotificationService.UnsubscribeNotification(m_ObjectDeletedNotificationId);
                    m_NotificationService = null;
                }
            }
            base.Dispose(disposing);
        }

        public TOProxyBrowsableCollection(IBrowsable parent, IBrowsingSorter sorter, IBrowsingFilter filter, BrowsableCollectionBehavior collectionBehavior)
            : base((ICollection)TOProxyBrowsingExtension.GetBrowsableChildrenCollection(parent), sorter, filter, collectionBehavior)
        {
            m_Parent = parent;

            var parentBrowsableNode = parent as TOProxyBrowsableNode;
            // The core object comes from the node for a TOProxyBrowsableNode parent, otherwise
            // from the parent itself.
            ICoreObject parentObject = parentBrowsableNode != null ? parentBrowsableNode.CoreObject : parent as ICoreObject;

            // The notification service is optional; without it only the member-deleted event keeps
            // the list current.
            m_NotificationService = (parentObject.Context.Persistence as IServiceProvider)?.GetService(typeof(INotificationService)) as INotificationService;
            if (m_NotificationService != null)
            {
                // Subscribe to parent link added notification
                m_ObjectAddedNotificationId = m_NotificationService.SubscribeNotification(NotificationType.Post, ModelChangeTypes.Added, parentObject, OnParentLinkAdded);
                // This subscription is by type, so it fires for deletions anywhere. The handler
                // removes only entries whose core object id is among the deleted ids.
                m_ObjectDeletedNotificationId = m_NotificationService.SubscribeNotification(NotificationType.Post, ModelChangeTypes.Deleted, TechnologicalDataBlockProxyData.TypeId, OnTechnologicalDataBlockProxyDataDeleted);
            }

            // subscribe to TO proxy member delete event to update browsable collection
            m_InterfaceEditorChanges = parentObject.GetResolver().Get<IInterfaceEditorChanges>("Siemens.Simatic.Tech.MultiInstanceSupport.DOL.MultiInstanceService");
            m_InterfaceEditorChanges.TOProxyMemberDeleted += OnTOProxyMemberDeleted;
        }

        void OnTechnologicalDataBlockProxyDataDeleted(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (IsDisposed)
            {
                return;
            }

            // Changed objects are read under the subscription id that delivered them.
            var deletedObjectIdList = modelChanges.GetChangedObjects(m_ObjectDeletedNotificationId);
            SuspendEvents();
            
            foreach (var deletedObject in deletedObjectIdList)
            {
                // Entries without an ICoreObject service never match.
                IBrowsable column = this.Cast<IBrowsable>().FirstOrDefault(x =>
                {
                    ICoreObject coreObjectService = x.GetService<ICoreObject>();
                    return (coreObjectService != null && coreObjectService.Id == deletedObject);
                });

                if (column is not null)
                {
                    Remove(column); // remove from browse collection
                }
            }

            ResumeEvents(); // should be called after browsable collection is updated
            // A Refresh event is raised even when nothing was removed.
            InvokeCollectionChangedEvent(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        // for a holding block (that doesn't have a TO proxy) to which a first TO proxy is connected,
        // the hierarchy must be updated after the first TO proxy has been loaded
        void OnParentLinkAdded(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (IsDisposed)
            {
                return;
            }

            var isTOProxyAdded = false;
            // The inner break only stops scanning one object's links; the flag stays set while the
            // remaining objects are checked.
            foreach (var objectId in modelChanges.GetChangedObjects(m_ObjectAddedNotificationId))
            {
                var changes = modelChanges.GetObjectChanges(objectId);
                if (changes.IsLinksChanged)
                {
                    foreach (var linkChange in changes.GetChangedLinks())
                    {
                        if (linkChange.IsAdded && linkChange.Relation.Id == TechnologicalDataBlockProxyData.InRelations.TOProxy)
                        {
                            isTOProxyAdded = true;
                            break;
                        }
                    }
                }
            }

            if (isTOProxyAdded)
            {
                SuspendEvents();

                // Any added TO proxy link triggers a full rebuild: every child is removed, then
                // the children are computed again from m_Parent.
                while (Count > 0)
                {
                    RemoveAt(0, true); // remove all children from browse collection
                }

                Add((ICollection)TOProxyBrowsingExtension.GetBrowsableChildrenCollection(m_Parent), true); // add the newly-to-be-available children
                ResumeEvents(); // should be called after browsable collection is updated
                InvokeCollectionChangedEvent(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
            }
        }

        void OnTOProxyMemberDeleted(object sender, TOProxyMemberDeletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            // Only events for this parent's core object count. If the parent is not an ICoreObject
            // and the event carries no IecplObject, both sides are null and the event is handled.
            if (!ReferenceEquals(m_Parent as ICoreObject, e.IecplObject?.CoreObject))
            {
                return;
            }

            foreach (IBrowsable column in this)
            {
                var member = TOProxyBrowsingExtension.GetMember(column);
                // At most one column is removed per event, and a column with no member is removed
                // as well. Returning right after Remove also ends the loop over the collection
                // that was just changed.
                if (member == null || member.MemberID == e.MemberID)
                {
                    Remove(column); // remove from browse collection
                    return;
                }
            }
        }

        private IBrowsable m_Parent;
        private INotificationService m_NotificationService;
        /// <summary>
        /// Both notification ids are needed to read the changes and to unsubscribe.
        /// </summary>
        private NotificationId m_ObjectAddedNotificationId;
        private NotificationId m_ObjectDeletedNotificationId;
        private IInterfaceEditorChanges m_InterfaceEditorChanges;
    }
}
