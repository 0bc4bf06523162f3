/*
 * Abstract base for one batch of collected notifications of a single kind. Each subclass passes
 * its fixed SubscriptionKeys value to the constructor, and NotificationType reports it. The
 * subclass gathers changes through its own collecting methods and delivers them to a given handler
 * in HandleNotification.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal abstract class NotificationQueueEntry : INotificationQueueEntry
    {
        protected SubscriptionKeys m_NotificationType;

        protected NotificationQueueEntry(SubscriptionKeys notificationType)
        {
            m_NotificationType = notificationType;
        }

        public SubscriptionKeys NotificationType
        {
            get { return m_NotificationType; }
        }

        public abstract void HandleNotification(IIdentNotificationHandler notificationHandler);

        #region Utility Methods
        /// <summary>
        /// Delegates to the DomainEntityAccess singleton's TryGetSplSwTarget.
        /// </summary>
        public ISplSwTarget GetSplSwTarget(ICoreObject targetCoreObject)
        {
            return DomainEntityAccess.Instance.TryGetSplSwTarget(targetCoreObject);
        }
        #endregion
    }
}
