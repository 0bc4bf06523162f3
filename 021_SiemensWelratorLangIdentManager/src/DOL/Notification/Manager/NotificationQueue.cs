/*
 * First-in, first-out store for notification entries deferred during a postponing window, replayed
 * against the handler given at construction.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;

    internal sealed class NotificationQueue
    {
        private readonly Queue<INotificationQueueEntry> m_StackedEntries;

        private readonly IIdentNotificationHandler m_NotificationHandler;

        public NotificationQueue(IIdentNotificationHandler notificationHandler)
        {
            m_NotificationHandler = notificationHandler;
            m_StackedEntries = new Queue<INotificationQueueEntry>();
        }

        public void AddNotificationStackEntry(INotificationQueueEntry entry)
        {
            m_StackedEntries.Enqueue(entry);
        }
        
        public void HandleCollectedEntries()
        {
            // The count is checked again on each pass, so an entry enqueued while another is being
            // handled is replayed in the same call, after the entries already queued.
            while (0 != m_StackedEntries.Count)
            {
                INotificationQueueEntry stackedCall = m_StackedEntries.Dequeue();
                stackedCall.HandleNotification(m_NotificationHandler);
            }
        }
    }
}
