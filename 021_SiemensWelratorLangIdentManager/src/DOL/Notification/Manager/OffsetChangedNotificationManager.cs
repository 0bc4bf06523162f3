/*
 * Records that interface offsets changed and, when the batch is handled, calls
 * OnInterfaceOffsetsValid on the handler inside a transaction.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class OffsetChangedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Set by CollectRelevantNotifications; nothing in this class clears it, so once it is set
        /// every later HandleNotification call on this instance reports.
        /// </summary>
        private bool m_OffsetsChanged;

        private OffsetChangedNotificationManager()
            : base(SubscriptionKeys.OnOffsetStateChanged)
        {
            m_OffsetsChanged = false;
        }

        internal static OffsetChangedNotificationManager CreateInstance()
        {
            return new OffsetChangedNotificationManager();
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // There is no target filtering: any handler gets the callback, inside its own
            // transaction, as soon as the flag is set.
            if (m_OffsetsChanged)
            {
                using (notificationHandler.Transaction())
                {
                    notificationHandler.OnInterfaceOffsetsValid();
                }
            }
        }

        public void CollectRelevantNotifications()
        {
            m_OffsetsChanged = true;
        }
    }
}
