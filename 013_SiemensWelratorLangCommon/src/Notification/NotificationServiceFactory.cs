/*
 * Hands out one core object lifetime notification service per distinct set of type ids, caching
 * them so repeated requests with the same types share a service. A new service is wired to the
 * project's instance lookup and to a meta notification broker loaded by name; each subscription it
 * makes builds notifications from that lookup and registers with the broker for the cached type
 * set.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Common.Notification.CoreObject;
using Siemens.Welrator.Lang.Common.Toolbox;

namespace Siemens.Welrator.Lang.Common.Notification
{
    internal class NotificationServiceFactory : AbstractDlc, INotificationServiceFactory
    {
        #region Fields
        /// <summary>
        /// Compares sets by content, so {A, B} and {B, A} select the same cache entry.
        /// </summary>
        internal static IEqualityComparer<HashSet<TypeId>> s_TypeSetComparer = HashSet<TypeId>.CreateSetComparer();

        #endregion

        #region Construction
        public NotificationServiceFactory()
        {
            m_ICoreObjectLifetimeNotificationServices = new Dictionary<HashSet<TypeId>, ICoreObjectLifetimeNotificationService>(s_TypeSetComparer);
        }
        #endregion Construction

        #region  INotificationServiceFactory Interface

        private readonly IDictionary<HashSet<TypeId>, ICoreObjectLifetimeNotificationService> m_ICoreObjectLifetimeNotificationServices;

        private bool FindService(out ICoreObjectLifetimeNotificationService service, HashSet<TypeId> typeSet)
        {
            if (m_ICoreObjectLifetimeNotificationServices.ContainsKey(typeSet))
            {
                service = m_ICoreObjectLifetimeNotificationServices[typeSet];
                return true;
            }
            service = null;
            return false;
        }

        public ICoreObjectLifetimeNotificationService GetCoreObjectLifetimeNotificationService(IEnumerable<TypeId> typeIds)
        {
            // Copying into a set drops duplicates and order, so [A, A, B] and [B, A] map to the
            // same service.
            var typeSet = new HashSet<TypeId>(typeIds);
            if (FindService(out ICoreObjectLifetimeNotificationService service, typeSet))
            {
                return service;
            }
            service = CreateCoreObjectLifetimeNotificationService(typeSet);
            // The key is the same set object that the new service's subscriptions were given as
            // their type list.
            m_ICoreObjectLifetimeNotificationServices.Add(typeSet, service);
            return service;
        }

        private ICoreObjectLifetimeNotificationService CreateCoreObjectLifetimeNotificationService(IEnumerable<TypeId> typeIds)
        {
            ICorePersistence corePersistence = WorkingContext.GetCorePersistence();
            // Both delegates are built from the same method-group name; C# picks the
            // LookupInstance overload that matches each delegate signature.
            var lookup = CoreObjectLookup.Create(corePersistence.ProjectContext.LookupInstance, corePersistence.ProjectContext.LookupInstance);

            var metaNotificationBrokerFactory = (IMetaNotificationBrokerFactory)WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Common.Notification.MetaNotificationBrokerFactory");

            IMetaNotificationBroker notificationBroker = metaNotificationBrokerFactory.GetInstance();

            // Each call with a notification type creates a subscription whose notifications
            // factory builds fresh CoreObjectNotifications for that type every time it is invoked.
            return new CoreObjectLifetimeNotificationService(notificationType =>
            {
                System.Func<CoreObjectNotifications> notificationsFactory = () => CoreObjectNotifications.Create(lookup, notificationType);
                return CoreObjectLifetimeSubscription.Create(callback => new CoreObjectMetaNotification(notificationsFactory, callback), notificationBroker, notificationType, typeIds);
            });
        }
        #endregion  INotificationServiceFactory Interface
    }
}
