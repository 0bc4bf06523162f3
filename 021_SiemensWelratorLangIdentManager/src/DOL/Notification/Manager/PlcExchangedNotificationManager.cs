/*
 * Collects the controllers reported by PLC-exchanged events and, when handled, calls
 * OnPlcExchanged inside a transaction only for handlers whose target is among them.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class PlcExchangedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Holds targets without duplicates: collecting events for A, A and B leaves the list A, B.
        /// </summary>
        private readonly PEList<ICoreObject> m_PlcExchangedTargets;

        private PlcExchangedNotificationManager()
            : base(SubscriptionKeys.OnPlcExchanged)
        {
            m_PlcExchangedTargets = new PEList<ICoreObject>();
        }

        internal static PlcExchangedNotificationManager CreateInstance()
        {
            return new PlcExchangedNotificationManager();
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // A handler whose target was not collected gets no callback, and no transaction is
            // opened for it.
            if (m_PlcExchangedTargets.Contains(notificationHandler.Target))
            {
                using (notificationHandler.Transaction())
                {
                    notificationHandler.OnPlcExchanged();
                }
            }
        }

        public void CollectRelevantNotifications(PLCExchangedEventArgs e)
        {
            if (m_PlcExchangedTargets.Contains(e.ControllerTarget))
            {
                return;
            }
            m_PlcExchangedTargets.Add(e.ControllerTarget);
        }

        /// <summary>
        /// Uses the same membership test as HandleNotification, so callers can skip subscribers
        /// whose target was not affected.
        /// </summary>
        public bool HasChangesForTarget(ICoreObject target)
        {
            return m_PlcExchangedTargets.Contains(target);
        }
    }
}
