/*
 * Tracks pending subscription nodes for the instances of one type, keyed by object id, and listens
 * for write, update and read model-change notifications on that type. When a notification arrives,
 * the changed objects that were created and have a registered node are resolved to their nodes.
 * Each node is then passed to the broker's Resume under one shared invalidation handle, and on a
 * read notification it is also dropped from the broker's type subscriptions. The owner adds,
 * checks and removes nodes through the operations and can use IsEmpty to decide when to dispose.
 * Dispose unsubscribes the three notifications and disposes every held node; afterwards adding
 * throws while the other members do nothing or report empty.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    internal sealed class TypeSubscriptionHelper : System.IDisposable
    {
        #region members

        /// <summary>
        /// Indicates, if this object was disposed
        /// </summary>
        private bool m_Disposed;

        private CoreObjectNotificationBroker m_Broker;

        private INotificationService m_NotificationService;

        /// <summary>
        /// Each notification id is kept both to unsubscribe in Dispose and to query the changed
        /// objects that belong to this subscription when its notification fires.
        /// </summary>
        private NotificationId m_WriteNotificationId;

        private NotificationId m_UpdateNotificationId;

        private NotificationId m_ReadNotificationId;

        /// <summary>
        /// Holds at most one node per object id; set to null on dispose, which is why the members
        /// below check m_Disposed first.
        /// </summary>
        private IDictionary<ObjectId, CoreObjectSubscriptionNode> m_SubscriptionNodes;

        #endregion // members

        #region properties

        /// <summary>
        /// True, if no subscription nodes are registered or this object was disposed
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // After Dispose the dictionary is null, so this check must come first to avoid a
                // NullReferenceException.
                if (m_Disposed)
                {
                    return true;
                }

                return m_SubscriptionNodes.Count == 0;
            }
        }

        #endregion // properties

        #region ctor

        public TypeSubscriptionHelper(INotificationService notificationService, TypeId typeId,
            CoreObjectNotificationBroker broker)
        {
            m_SubscriptionNodes = new Dictionary<ObjectId, CoreObjectSubscriptionNode>();
            m_NotificationService = notificationService;
            m_Broker = broker;
            // All three subscriptions share one handler, which tells them apart by the
            // notification type it receives.
            m_WriteNotificationId = m_NotificationService.SubscribeNotification(NotificationType.Write,
                ModelChangeTypes.ObjectModelChanged, typeId, OnTypeCreated);
            m_UpdateNotificationId = m_NotificationService.SubscribeNotification(NotificationType.Update,
                ModelChangeTypes.ObjectModelChanged, typeId, OnTypeCreated);
            m_ReadNotificationId = m_NotificationService.SubscribeNotification(NotificationType.Read,
                ModelChangeTypes.ObjectModelChanged, typeId, OnTypeCreated);
        }

        #endregion //ctor

        #region dtor

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }

            if (disposing)
            {
                // Resetting each id to InvalidId after unsubscribing keeps a later call from
                // unsubscribing the same id twice.
                if (m_WriteNotificationId != NotificationId.InvalidId)
                {
                    m_NotificationService.UnsubscribeNotification(m_WriteNotificationId);
                    m_WriteNotificationId = NotificationId.InvalidId;
                }

                if (m_UpdateNotificationId != NotificationId.InvalidId)
                {
                    m_NotificationService.UnsubscribeNotification(m_UpdateNotificationId);
                    m_UpdateNotificationId = NotificationId.InvalidId;
                }

                if (m_ReadNotificationId != NotificationId.InvalidId)
                {
                    m_NotificationService.UnsubscribeNotification(m_ReadNotificationId);
                    m_ReadNotificationId = NotificationId.InvalidId;
                }

                if (m_SubscriptionNodes != null)
                {
                    foreach (var node in m_SubscriptionNodes.Values)
                    {
                        node.Dispose();
                    }

                    m_SubscriptionNodes.Clear();
                }
            }

            // These references are cleared even when disposing is false, and the flag is set last
            // so a repeated call returns at the first check.
            m_SubscriptionNodes = null;
            m_Broker = null;
            m_NotificationService = null;
            m_Disposed = true;
        }

        #endregion //dtor

        #region operations

        public void AddSubscriptionNodeForObjectId(ObjectId objectId, CoreObjectSubscriptionNode subscriptionNode)
        {
            if (m_Disposed)
            {
                throw new System.ObjectDisposedException(this.GetType().Name);
            }

            // For a duplicate object id the first node stays registered, and the later node is
            // neither stored nor disposed here.
            if (!m_SubscriptionNodes.ContainsKey(objectId))
            {
                m_SubscriptionNodes.Add(objectId, subscriptionNode);
            }
        }

        public bool Contains(ObjectId objectId)
        {
            return !m_Disposed && m_SubscriptionNodes.ContainsKey(objectId);
        }

        public void Remove(ObjectId objectId)
        {
            if (m_Disposed)
            {
                return;
            }

            // Removing only drops the entry and does not dispose the node; an unknown id is
            // ignored.
            m_SubscriptionNodes.Remove(objectId);
        }

        #endregion //operations

        #region events

        /// <summary>
        /// Type was created
        /// </summary>
        private void OnTypeCreated(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
            IModelChanges
                modelChanges)
        {
            if (m_Disposed)
            {
                return;
            }

            NotificationId subscriptionType;
            // Maps the notification type to this helper's own subscription id so GetChangedObjects
            // returns only changes delivered through that subscription; any other notification
            // type is ignored.
            switch (notificationType)
            {
                case NotificationType.Write:
                    subscriptionType = m_WriteNotificationId;
                    break;
                case NotificationType.Update:
                    subscriptionType = m_UpdateNotificationId;
                    break;
                case NotificationType.Read:
                    subscriptionType = m_ReadNotificationId;
                    break;
                default:
                    return;
            }

            // For example, if objects A and B changed but only A was created and only A has a
            // node, the result is just A's node; the query is materialized before any broker call,
            // so the loop works on a fixed snapshot.
            var subscriptionNodes = modelChanges.GetChangedObjects(subscriptionType)
                .Select(objectId => new {objectId, objectChanges = modelChanges.GetObjectChanges(objectId)})
                .Where(d => d.objectChanges.IsCreated)
                .Where(d => m_SubscriptionNodes.ContainsKey(d.objectId))
                .Where(d => d.objectChanges.IsCreated)
                .Select(d => m_SubscriptionNodes[d.objectId]).ToArray();
            // One invalidation handle is shared by all resumes in this batch and is disposed after
            // the last one.
            using (var invalidationHandle = new InvalidationHandle(true))
            {
                foreach (var subscriptionNode in subscriptionNodes)
                {
                    m_Broker.Resume(invalidationHandle, subscriptionNode, notificationType, modelChanges);

                    // Under a read notification a resumed node leaves the broker's type
                    // subscriptions, while write and update notifications leave it registered.
                    if (notificationType == NotificationType.Read)
                    {
                        m_Broker.RemoveFromTypeSubscriptions(subscriptionNode);
                    }
                }
            }
        }

        #endregion // events
    }
}
