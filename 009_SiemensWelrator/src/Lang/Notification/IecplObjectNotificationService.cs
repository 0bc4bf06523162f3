/*
 * Turns IECPL object subscribers into meta subscriptions on a shared notification broker. On
 * attach, the service loads a broker factory by type name and takes the broker from it; the attach
 * fails if no broker comes back. Subscribe builds a meta description from the subscriber's flags,
 * attribute descriptions and core-text relations, registers it with the broker, and stores the
 * returned subscription on the subscriber for Unsubscribe. The converter is created from the
 * project core context on first use.
 */
using System;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Core;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.ProgramSource;
using Siemens.Welrator.Lang.Target.TIA;

namespace Siemens.Welrator.Lang.Notification
{
    [DlcImplements(ServiceType = typeof(IIecplObjectNotificationService), InstanceModel = InstanceModel.ServiceNotPooled),
     DlcComponent(Id_string = ComponentServicesCommon.Notification.IecplObjectNotificationService,
         FriendlyName = nameof(IIecplObjectNotificationService), Version = "0.1.0.0")]
    [DlcObserves(ComponentServicesCommon.Platform.IProjectLifecycle)]
    internal partial class IecplObjectNotificationService : AbstractDlc, IIecplObjectNotificationServiceInternal
    {
        /// <summary>
        /// Set in OnAttach. Subscribe, Unsubscribe and SuspendNotification all use it, so they need
        /// a successful attach first.
        /// </summary>
        private IMetaNotificationBroker m_Broker;
        private IecplObjectNotificationConverter m_NotificationConverter;

        private IecplObjectNotificationConverter NotificationConverter
        {
            get
            {
                // Created on first read, so the project core context is not fetched before a
                // subscription is built.
                if (m_NotificationConverter == null)
                {
                    m_NotificationConverter = IecplObjectNotificationConverter.Create(GetProjectCoreContext());
                }
                return m_NotificationConverter;
            }
        }

        #region IIecplObjectNotificationService
        public IIecplObjectSubscription CreateSubscription(NotificationType initialiser)
        {
            return new IecplObjectNotificationDescriptor(this, initialiser);
        }

        protected override bool OnAttach()
        {
            var metaNotificationBrokerFactory = (IMetaNotificationBrokerFactory) WorkingContext.DlcManager.Load(
                "Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerFactory");
            m_Broker = metaNotificationBrokerFactory.GetInstance();
            // A factory that returns no broker makes the attach report failure.
            return m_Broker != null;
        }
        #endregion
        #region IIecplObjectNotificationService

        public void Subscribe(IIecplObjectNotificationSubscriber iecplObjectNotificationSubscriber)
        {
            IMetaDescription metaSubscriptionDescription = CreateMetaSubscription(iecplObjectNotificationSubscriber);
            IMetaSubscription metaSubscription = m_Broker.Subscribe(metaSubscriptionDescription);
            // The subscriber keeps its own handle; Unsubscribe passes that same handle back to the
            // broker.
            iecplObjectNotificationSubscriber.MetaSubscription = metaSubscription;
        }

        public void Unsubscribe(IIecplObjectNotificationSubscriber iecplObjectNotificationSubscriber)
        {
            m_Broker.Unsubscribe(iecplObjectNotificationSubscriber.MetaSubscription);
        }

        #endregion
        private IMetaDescription CreateMetaSubscription(IIecplObjectNotificationSubscriber subscriber)
        {
            // The lambda defers construction. Each time it runs, it builds a new
            // IecplObjectNotification for this subscriber on the shared converter.
            var metaDescriptor = new MetaDescriptor(() => new IecplObjectNotification(NotificationConverter,
                subscriber.TypeOfNotification, subscriber),
                subscriber.TypeOfNotification,
                IecplObjectNotificationConverter.ValidTypes);

            // Each enabled subscriber flag adds one kind of event; a flag left off adds nothing to
            // the descriptor.
            if (subscriber.NotifyCreated)
            {
                metaDescriptor.AddCreated();
            }
            if (subscriber.NotifyDeleted)
            {
                metaDescriptor.AddDeleted();
            }
            if (subscriber.NotifyTrefCreated)
            {
                metaDescriptor.AddTrefCreated();
            }
            if (subscriber.NotifyTrefDeleted)
            {
                metaDescriptor.AddTrefDeleted();
            }
            // The converter derives the attribute descriptions from the subscriber, and each one
            // is added to the descriptor.
            var attributeDescriptors = NotificationConverter.GetAttributeDescriptions(subscriber);
            foreach (var attributeDescriptor in attributeDescriptors)
            {
                metaDescriptor.AddAttributeDescription(attributeDescriptor);
            }
            var coreTextInfos = NotificationConverter.GetCoreTextInfos(subscriber);
            foreach (var coreTextInfo in coreTextInfos)
            {
                // Each core-text entry registers its category type together with the forward and
                // backward relation ids that link it.
                var categoryTypeId = coreTextInfo.CategoryTypeId;
                var forwardRelationId = coreTextInfo.ForwardRelationId;
                var backwardRelationId = coreTextInfo.BackwardRelationId;
                metaDescriptor.AddCoreText(categoryTypeId, forwardRelationId, backwardRelationId);
            }
            return metaDescriptor;
        }

        private Automation.ObjectFrame.ICoreContext GetProjectCoreContext() =>
            WorkingContext.GetCorePersistence().ProjectContext;

        /// <summary>
        /// Implements IBlockFactoryBlockCreationWorkaround: suspend xRef notification for create block operation
        /// </summary>
        /// <returns>ISuspendedNotification interface which will be disposed when block creation finishes</returns>
        public ISuspendedNotification SuspendNotification() => m_Broker.SuspendWriteNotificationWorkaround(
            IecplObjectNotificationConverter.ValidTypes);
    }
}
