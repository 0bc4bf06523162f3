/*
 * Scopes a suspension of one notification node to the lifetime of this object: the node is
 * suspended on construction and resumed on Dispose. AllowNotification decides whether the resume
 * sends the held notifications; without it, they are not sent. A null node turns every step into a
 * no-op.
 */
using System;
using Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerImpl;

namespace Siemens.Welrator.Lang.Common.Notification.Private
{
    internal class SuspendedNotification : ISuspendedNotification, IDisposable
    {
        internal SuspendedNotification(INotificationNode notificationNode)
        {
            m_NotificationNode = notificationNode;
            m_NotificationNode?.Suspend();
        }

        public void Dispose()
        {
            m_NotificationNode?.Resume(m_SendNotifications);
            // Clearing the node makes a second Dispose do nothing.
            m_NotificationNode = null;
        }

        public void AllowNotification()
        {
            m_SendNotifications = true;
        }

        /// <summary>
        /// Each access returns a new instance that suspends nothing.
        /// </summary>
        public static ISuspendedNotification Default => new SuspendedNotification(null);

        private INotificationNode m_NotificationNode;
        
        private bool m_SendNotifications;
    }
}
