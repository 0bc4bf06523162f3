/*
 * Offers lifetime notifications for instruction proxy objects by wrapping a core object lifetime
 * service. On attach, the service loads a notification service factory by type name and asks it
 * for a lifetime service limited to the instruction proxy data type id. Each subscription it hands
 * out wraps a subscription from that lifetime service. The wrapper forwards every call unchanged
 * and returns itself from NotifyCreation and NotifyDeletion, so these calls can be chained before
 * Subscribe.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Common.Notification.CoreObject;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Core;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.ProgramSource;
using Siemens.Welrator.Lang.Target.TIA;

namespace Siemens.Welrator.Lang.Notification
{
    internal class InstructionProxySubscription : IInstructionProxySubscription
    {
        /// <summary>
        /// Every call is delegated to this subscription; the wrapper holds no other state.
        /// </summary>
        private readonly ICoreObjectLifetimeSubscription m_CoreObjectSubscription;

        public InstructionProxySubscription(ICoreObjectLifetimeSubscription coreObjectSubscription)
        {
            m_CoreObjectSubscription = coreObjectSubscription;
        }

        public void Subscribe(System.Action<ICoreObjectNotifications> callback)
        {
            m_CoreObjectSubscription.Subscribe(callback);
        }

        public void Unsubscribe()
        {
            m_CoreObjectSubscription.Unsubscribe();
        }

        /// <summary>
        /// Returning this allows chains such as
        /// CreateSubscription(type).NotifyCreation().NotifyDeletion().
        /// </summary>
        public IInstructionProxySubscription NotifyCreation()
        {
            m_CoreObjectSubscription.NotifyCreation();
            return this;
        }

        public IInstructionProxySubscription NotifyDeletion()
        {
            m_CoreObjectSubscription.NotifyDeletion();
            return this;
        }
    }

    [DlcImplements(ServiceType = typeof(IInstructionProxyNotificationService), InstanceModel = InstanceModel.ServiceNotPooled),
     DlcComponent(Id_string = ComponentServicesCommon.Notification.InstructionProxyNotificationService,
         FriendlyName = nameof(IInstructionProxyNotificationService), Version = "0.1.0.0")]
    [DlcObserves(ComponentServicesCommon.Platform.IProjectLifecycle)]
    internal class InstructionProxyNotificationService : AbstractDlc, IInstructionProxyNotificationService
    {
        /// <summary>
        /// Null until OnAttach runs, so CreateSubscription needs a completed attach.
        /// </summary>
        private ICoreObjectLifetimeNotificationService m_CoreObjectLifetimeNotificationService;

        public IInstructionProxySubscription CreateSubscription(NotificationType notificationType)
        {
            return new InstructionProxySubscription(m_CoreObjectLifetimeNotificationService.CreateSubscription(notificationType));
        }

        protected override bool OnAttach()
        {
            var notificationServiceFactory = (INotificationServiceFactory)WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Common.Notification.NotificationServiceFactory");
            // Only objects with the IECPLInstructionProxyData type id are covered by this lifetime
            // service.
            m_CoreObjectLifetimeNotificationService = notificationServiceFactory.GetCoreObjectLifetimeNotificationService(new[] { IECPLInstructionProxyData.TypeId });

            // The attach result comes from the base class, not from whether a lifetime service was
            // obtained.
            return base.OnAttach();
        }
    }
}
