/*
 * Keeps the controller targets reported by deleted library elements, each at most once. When
 * handled, it tells only the handler whose Target is in that list. The deletion is passed on as a
 * library version change, inside a transaction, which flags that handler's idents for a deep
 * check.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    /// <summary>
    /// Records the controller targets told after a library element of a controller target was deleted and signals each matching handler's library
    /// change once.
    /// </summary>
    internal class LibElementDeletedNotificationManager : NotificationQueueEntry
    {
        private readonly IList<ICoreObject> m_Targets;

        private LibElementDeletedNotificationManager()
            : base(SubscriptionKeys.OnLibElementDeleted)
        {
            m_Targets = new List<ICoreObject>();
        }

        internal static LibElementDeletedNotificationManager CreateInstance()
        {
            return new LibElementDeletedNotificationManager();
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // Handlers of other targets return without opening a transaction.
            if (!m_Targets.Contains(notificationHandler.Target))
            {
                return;
            }
            using (notificationHandler.Transaction())
            {
                notificationHandler.OnLibraryVersionChanged();
            }
        }

        public void CollectRelevantNotifications(LibElementDeletedArgs e)
        {
            // The Contains check keeps each target once, e.g. reports for T, T, U give [T, U].
            if (m_Targets.Contains(e.ControllerTarget))
            {
                return;
            }
            m_Targets.Add(e.ControllerTarget);
        }

        /// <summary>
        /// Lets the caller check for a target without handling anything.
        /// </summary>
        public bool HasChangesForTarget(ICoreObject target)
        {
            return m_Targets.Contains(target);
        }
    }
}
