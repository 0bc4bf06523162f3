/*
 * Records the controller targets whose project profile changed with notification requested, each
 * at most once. On handling, only the handler whose Target is listed is told, inside a
 * transaction. The change reaches it as a project profile change, which flags its idents for a
 * deep check.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    /// <summary>
    /// Records which controller targets had their project profile changed and signals each
    /// matching handler once.
    /// </summary>
    internal class LibProfileUpdatedNotificationManager : NotificationQueueEntry
    {
        private readonly IList<ICoreObject> m_ProfileChangedTargets;

        private LibProfileUpdatedNotificationManager()
            : base(SubscriptionKeys.OnLibProfileUpdated)
        {
            m_ProfileChangedTargets = new List<ICoreObject>();
        }

        internal static LibProfileUpdatedNotificationManager CreateInstance()
        {
            return new LibProfileUpdatedNotificationManager();
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            if (!m_ProfileChangedTargets.Contains(notificationHandler.Target))
            {
                // Handlers of targets not listed return without opening a transaction.
                return;
            }
            using (notificationHandler.Transaction())
            {
                // The whole change reaches the handler as this one call; it only flags the idents
                // for a deep check.
                notificationHandler.OnProjectProfileChanged();
            }
        }

        public void CollectRelevantNotifications(ProjectProfileChangedEventArgs e)
        {
            // Changes that do not request notification leave the target list empty.
            if (!e.DoNotification || m_ProfileChangedTargets.Contains(e.ControllerTarget))
            {
                return;
            }
            // A target already listed is not added again, e.g. two requested changes for T leave
            // [T].
            m_ProfileChangedTargets.Add(e.ControllerTarget);
        }

        public bool HasChangesForTarget(ICoreObject target)
        {
            // True only for targets recorded from changes that requested notification.
            return m_ProfileChangedTargets.Contains(target);
        }
    }
}
