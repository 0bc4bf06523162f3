/*
 * Keeps notifications for one controller target suspended for the lifetime of a using scope. The
 * constructor takes a suspension handle from the block-factory service and suspends the target on
 * the notification service. Dispose releases the handle and resumes the target, passing the flag
 * that SendNotifications sets.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Notification
{
    internal sealed class NotificationSuspension : IDisposable
    {
        private readonly IIecplObjectNotificationService m_NotificationBroker;
        private readonly Common.Notification.ISuspendedNotification m_SuspendedNotification;
        private readonly ICoreObject m_ControllerTarget;
        /// <summary>
        /// False until SendNotifications runs; Dispose hands this value to ResumeNotificationsFor.
        /// </summary>
        private bool m_SendNotification;

        public NotificationSuspension(IIecplObjectNotificationService notificationBroker, IBlockFactoryBlockCreationWorkaround notificationBrokerNt, ICoreObject controllerTarget, bool excludeDeclarationDataProvider)
        {
            if (notificationBroker == null)
            {
                throw new ArgumentNullException("notificationBroker");
            }
            if (notificationBrokerNt == null)
            {
                throw new ArgumentNullException("notificationBrokerNt");
            }
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            m_ControllerTarget = controllerTarget;
            m_NotificationBroker = notificationBroker;
            // All three arguments are checked first, so a null argument throws before anything is
            // suspended. The handle is then taken before the target-level suspension starts.
            m_SuspendedNotification = notificationBrokerNt.SuspendNotification();
            notificationBroker.SuspendNotificationsForTarget(controllerTarget, excludeDeclarationDataProvider);
        }

        /// <summary>
        /// This must run before Dispose to change what is resumed. It also calls AllowNotification
        /// on the held handle straight away.
        /// </summary>
        public void SendNotifications()
        {
            m_SuspendedNotification.AllowNotification();
            m_SendNotification = true;
        }

        public void Dispose()
        {
            m_SuspendedNotification?.Dispose();
            m_NotificationBroker.ResumeNotificationsFor(m_ControllerTarget, m_SendNotification);
        }
    }
}
