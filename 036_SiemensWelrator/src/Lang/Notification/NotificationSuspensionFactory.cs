/*
 * Resolves the two notification services for one controller target once. It then hands out
 * NotificationSuspension objects bound to that target and those services. The two Suspend methods
 * differ only in the excludeDeclarationDataProvider value that reaches
 * SuspendNotificationsForTarget.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Notification
{
    internal sealed class NotificationSuspensionFactory
    {
        private readonly ICoreObject m_ControllerTarget;
        private readonly IBlockFactoryBlockCreationWorkaround m_NotificationBrokerNT;
        private readonly IIecplObjectNotificationService m_NotificationBroker;

        /// <summary>
        /// The VELVOTROInfo overload forwards its ControllerTarget, so a null target there fails with
        /// the same ArgumentNullException.
        /// </summary>
        public NotificationSuspensionFactory(VELVOTROInfo plc)
            : this(plc.ControllerTarget)
        {
        }

        /// <summary>
        /// A null target throws before any service lookup happens.
        /// </summary>
        public NotificationSuspensionFactory(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            m_ControllerTarget = controllerTarget;
            var dlcLocater = controllerTarget.DlcLocater();
            // The block-factory service is loaded by a fixed name through the target's locator.
            // The notification service is fetched as a common service. Both are resolved once here
            // and shared by every suspension this factory creates.
            m_NotificationBrokerNT = dlcLocater.LoadDlc<IBlockFactoryBlockCreationWorkaround>("Siemens.Welrator.Lang.Notification.IecplObjectNotificationService");
            m_NotificationBroker = dlcLocater.GetCommonService<IIecplObjectNotificationService>();
        }

        public NotificationSuspension Suspend()
        {
            // Passes false, so the target-level suspension does not exclude the declaration data
            // provider.
            return new NotificationSuspension(m_NotificationBroker, m_NotificationBrokerNT, m_ControllerTarget, false);
        }

        public NotificationSuspension SuspendExcludingDeclarationDataProvider()
        {
            // Passes true for excludeDeclarationDataProvider; everything else matches Suspend.
            return new NotificationSuspension(m_NotificationBroker, m_NotificationBrokerNT, m_ControllerTarget, true);
        }
    }
}
