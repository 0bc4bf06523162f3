/*
 * Wraps a subscriber's handler for change notifications and either calls it at once or queues the
 * data until InvokeDelayedNotifications runs, depending on the NotificationBehavior chosen at
 * construction. NotificationHandler is the entry point: it packs the notification type, change
 * types and changes into ClosedNotificationData. Subclasses can inspect queued data through
 * PrepareNotification and merge a batch through AggregateNotifications. Id and UnsubscribeCallback
 * are assigned from inside the assembly; Unsubscribe and Dispose hand the subscription to that
 * callback and drop pending notifications.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.PlcLanguages.Utilities;

    internal class Subscription<TId, TChangeTypes, TChanges>: ISubscription<TId> {
        private readonly NotificationBehavior m_NotificationBehavior;
        /// <summary>
        /// The handler is stored through WeakDelegateFactory.ToWeakAction and receives this
        /// subscription as its first argument on each invocation.
        /// </summary>
        private readonly WeakAction<ISubscription<TId>, NotificationType, TChangeTypes, TChanges> m_NotificationHandler;

        private readonly List<ClosedNotificationData> m_DelayedNotifications = new List<ClosedNotificationData>();

        private readonly int m_Priority;

        protected Subscription(Action<ISubscription<TId>, NotificationType, TChangeTypes, TChanges> notificationHandler, NotificationBehavior notificationBehavior, int priority) {
            m_NotificationBehavior = notificationBehavior;
            m_NotificationHandler = WeakDelegateFactory.ToWeakAction(notificationHandler);
            m_Priority = priority;
        }

        int ISubscription.Priority => m_Priority;

        /// <summary>
        /// The queue is copied and cleared before any handler runs, so notifications raised by a
        /// handler are queued for the next call and do not change this batch. Aggregation only runs
        /// for two or more entries; a single entry is passed through unchanged.
        /// </summary>
        void ISubscription.InvokeDelayedNotifications() {
            int numberOfNotifications = m_DelayedNotifications.Count;

            if (numberOfNotifications == 0) {
                return;
            }

            var notifications = m_DelayedNotifications.ToArray();
            m_DelayedNotifications.Clear();

            var notificationsToInvoke = notifications as IEnumerable<ClosedNotificationData>;

            if (numberOfNotifications > 1) {
                notificationsToInvoke = AggregateNotifications(notificationsToInvoke);
            }

            foreach (var notificationData in notificationsToInvoke) {
                InvokeNotification(notificationData);
            }
        }

        /// <summary>
        /// The default keeps every notification as it is; an override may merge, reorder or drop
        /// entries.
        /// </summary>
        protected virtual IEnumerable<ClosedNotificationData> AggregateNotifications(IEnumerable<ClosedNotificationData> notifications) {
            return notifications;
        }

        protected virtual void PrepareNotification(ClosedNotificationData notificationData) {
        }

        public void Dispose() {
            Unsubscribe();
        }

        TId ISubscription<TId>.Id => Id;

        internal TId Id { get; set; }

        internal Action<Subscription<TId, TChangeTypes, TChanges>> UnsubscribeCallback { get; set; }

        /// <summary>
        /// The callback runs first and pending notifications are cleared afterwards, so a later
        /// InvokeDelayedNotifications call invokes nothing.
        /// </summary>
        public void Unsubscribe() {
            UnsubscribeCallback?.Invoke(this);

            m_DelayedNotifications.Clear();
        }

        internal void NotificationHandler(NotificationType notificationType, TChangeTypes changeTypes, TChanges changes) {
            var notificationData = new ClosedNotificationData(notificationType, changeTypes, changes);

            // Only InvokeDelayed queues. Every other behavior value calls the handler immediately,
            // without PrepareNotification.
            switch (m_NotificationBehavior) {
                case NotificationBehavior.InvokeDelayed:
                    DelayNotification(notificationData);
                    break;
                default:
                    InvokeNotification(notificationData);
                    break;
            }
        }

        private void InvokeNotification(NotificationData<TChangeTypes, TChanges> notificationData) {
            m_NotificationHandler.Invoke(this, notificationData.NotificationType, notificationData.ChangeTypes, notificationData.Changes);
        }

        private void DelayNotification(ClosedNotificationData notificationData) {
            PrepareNotification(notificationData);
            m_DelayedNotifications.Add(notificationData);
        }

        internal class ClosedNotificationData: NotificationData<TChangeTypes, TChanges> {
            public ClosedNotificationData(NotificationType notificationType, TChangeTypes changeTypes, TChanges changes) : base(notificationType, changeTypes, changes) {
            }

            public ClosedNotificationData() {
            }
        }
    }
}
