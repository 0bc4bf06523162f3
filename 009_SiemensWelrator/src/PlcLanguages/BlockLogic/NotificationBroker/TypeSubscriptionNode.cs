using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// There is exactly one instance of a TypeSubscriptionNode for each individual
    /// TypeSubscription. The broker maintains one instance only(such as DBs) so that
    /// many listeners can subscribe to it and pass notifications to many views. Each
    /// instance of TypeSubscriptionNode may be being listened to by an unknown
    /// number of clients. The TypeSubscriptionNode instance coordinates the 
    /// subscription to the native notification engine. A client can recieve notifications
    /// due to  "news" events. E.g. a type is changed created or deleted
    /// we only listen to the native Notification Engine when there are subscriptions
    /// and we unsubscribe from the native notification engine when there are no subscriptions.
    /// </summary>
    internal sealed class TypeSubscriptionNode : SubscriptionNode
    {
        /// <summary>
        /// All three engine subscriptions are registered against this one type id, so every type
        /// variation grouped under it reports through this node.
        /// </summary>
        private readonly TypeId m_TypeId;
        private bool m_Disposed;
        /// <summary>
        /// Each id stays InvalidId while not subscribed; InitialiseSubscription and
        /// ReleaseSubscription use that value to make subscribe and unsubscribe idempotent.
        /// </summary>
        private NotificationId m_WriteNotificationId = NotificationId.InvalidId;
        private NotificationId m_UpdBlNotificationId = NotificationId.InvalidId;
        private NotificationId m_ReadNotificationId = NotificationId.InvalidId;

        public TypeSubscriptionNode(
            CoreObjectNotificationBroker broker,
            TypeSubscriptionToken typeSubscriptionToken,
            INotificationService notificationService,
            Subscription subscription) : base(broker, typeSubscriptionToken, notificationService, false)
        {
            // we either need
            // an id from a type or a branchtype where 
            // branches arise from type variations
            // just now type (variations) refering to the same 
            // type (DB) are grouped under ONE TYPE here the type
            // refered to is what the system considers the BASE TYPE
            // (test withthe type and its variations
            m_TypeId = (TypeId)typeSubscriptionToken.Type.Id;
            // The first subscription is added before the engine subscriptions exist, so
            // PostAddSubscription reports OnTypeCreated to it without waiting for a notification.
            AddSubscription(subscription);
            InitialiseSubscription();
        }

        /// <summary>
        /// Repeated calls return early, but the finally block still forwards every call to the base
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (m_Disposed)
                {
                    return;
                }

                m_Disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        public override void RefreshSubscriptions()
        {
        }

        protected override void PreAddSubscription(Subscription subscription)
        {
        }

        /// <summary>
        /// Every newly added subscription is told at once that the type exists, so a late listener
        /// does not depend on a past create notification.
        /// </summary>
        protected override void PostAddSubscription(Subscription subscription)
        {
            subscription.OnTypeCreated();
        }

        protected override void PreRemoveSubscription(Subscription subscription)
        {
        }

        protected override void PostRemoveSubscription(Subscription subscription)
        {
        }

        /// <summary>
        /// Called when listening resumes; existing subscriptions get OnTypeCreated again because
        /// changes made while unsubscribed were never seen.
        /// </summary>
        protected override void Subscribe()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            InitialiseSubscription();

            foreach (var subscription in Subscriptions.Values)
            {
                subscription.OnTypeCreated();
            }
        }

        public override IEnumerable<ObjectId> ObservedObjectIds
        {
            // This node observes a type rather than individual objects, so it always reports no
            // object ids.
            get { return new ObjectId[] { }; }
        }

        public override string ToString()
        {
            var s = new StringBuilder("Type:");
            s.Append((int)m_TypeId);
            s.Append(base.ToString());
            s.Append(" Disposed: " + m_Disposed);
            return s.ToString();
        }

        protected override void Unsubscribe()
        {
            // The client part of this will be called from its
            // ListenerRemoved action which in turn will happen when
            // a) "we" call Dispose on our unmanaged resource IL graph
            ReleaseSubscription();
        }

        /// <summary>
        /// Handler shared by all three engine subscriptions; notificationType selects which id to
        /// query the changes with.
        /// </summary>
        private void OnChangeHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // A notification can still arrive after Dispose; it is dropped.
            if (m_Disposed)
            {
                return;  // Zombie
            }

            // Yields InvalidId when the matching subscription was already released, and throws for
            // any notification type this node never subscribed to.
            var modelNotificationId = GetNotificationId(notificationType);

            if (modelNotificationId == NotificationId.InvalidId)
            {
                Trace.WriteLine("WRN: Invalid notification broker notification type");
                return;
            }

            var changedObjects = modelChanges.GetChangedObjects(modelNotificationId)
                                             .Select(modelChanges.GetObjectChanges).ToArray();

            // One created object in the batch is enough to notify; the count is not passed on.
            var createdTypes = changedObjects.Any(changes => changes.IsCreated);
            var deletedTypes = changedObjects.Any(changes => changes.IsDeleted);

            foreach (var subscription in Subscriptions.Values)
            {
                if (createdTypes)
                {
                    // Creation is only reported for the two write notifications, and deletion only
                    // for the read cleanup notification, so the same batch never produces both
                    // from one notification type.
                    if (notificationType == NotificationType.WriteBlockNotification || notificationType == NotificationType.WriteBlockAndUpdateLogicNotification)
                        subscription.OnTypeCreated();
                }

                if (deletedTypes && notificationType == NotificationType.ReadBlockCleanupNotification)
                {
                    subscription.OnTypeDeleted();
                }
            }


        }

        /// <summary>
        /// Only slots still at InvalidId are subscribed, so a repeated call from Subscribe does not
        /// register duplicates.
        /// </summary>
        private void InitialiseSubscription()
        {
            if (m_WriteNotificationId == NotificationId.InvalidId)
            {
                m_WriteNotificationId = NotificationService.SubscribeNotification(NotificationType.WriteBlockNotification, ModelChangeTypes.MarkAsModified, m_TypeId, OnChangeHandler);
            }

            if (m_UpdBlNotificationId == NotificationId.InvalidId)
            {
                m_UpdBlNotificationId = NotificationService.SubscribeNotification(NotificationType.WriteBlockAndUpdateLogicNotification, ModelChangeTypes.MarkAsModified, m_TypeId, OnChangeHandler);
            }

            if (m_ReadNotificationId == NotificationId.InvalidId)
            {
                m_ReadNotificationId = NotificationService.SubscribeNotification(NotificationType.ReadBlockCleanupNotification, ModelChangeTypes.MarkAsModified, m_TypeId, OnChangeHandler);
            }
        }

        /// <summary>
        /// Each id is reset after unsubscribing so a later InitialiseSubscription subscribes afresh
        /// and a second release does nothing.
        /// </summary>
        private void ReleaseSubscription()
        {
            if (m_WriteNotificationId != NotificationId.InvalidId)
            {
                //remove observer deregister / unsubscribe
                NotificationService.UnsubscribeNotification(m_WriteNotificationId);
                m_WriteNotificationId = NotificationId.InvalidId;
            }

            if (m_UpdBlNotificationId != NotificationId.InvalidId)
            {
                //remove observer deregister / unsubscribe
                NotificationService.UnsubscribeNotification(m_UpdBlNotificationId);
                m_UpdBlNotificationId = NotificationId.InvalidId;
            }

            if (m_ReadNotificationId != NotificationId.InvalidId)
            {
                //remove observer deregister / unsubscribe
                NotificationService.UnsubscribeNotification(m_ReadNotificationId);
                m_ReadNotificationId = NotificationId.InvalidId;
            }
        }

        private NotificationId GetNotificationId(NotificationType notificationType)
        {
            switch (notificationType)
            {
                case NotificationType.WriteBlockNotification:
                    return m_WriteNotificationId;
                case NotificationType.WriteBlockAndUpdateLogicNotification:
                    return m_UpdBlNotificationId;
                case NotificationType.ReadBlockCleanupNotification:
                    return m_ReadNotificationId;
                default:
                    throw new ArgumentOutOfRangeException("notificationType");
            }
        }
    }
}
