/*
 * For each online controller target, builds and owns a group of publishers that share one
 * online-state publish switch. StartPublishingFor looks up the offline counterpart and creates the
 * switch from the target's current online state. It then adds the offline-change publishers, but
 * only when an offline target exists, followed by an online-state publisher and a content-change
 * publisher. The group is stored in a PublisherContainer keyed by the online target.
 * StopPublishingFor disposes one group and Dispose disposes all of them, and each group disposes
 * its switch before its publishers.
 */
namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.RequiredServices;

    internal class OnlineProjectPublisherService : IWellknownPublisherService
    {
        private bool disposedValue;
        private readonly IOnlineService m_onlineService;
        private readonly IOnlineNotificationRegistryService m_notificationRegistryService;
        private readonly IPublisherFactoryForGoingOnline m_publisherFactory;
        /// <summary>
        /// One container per online target; key equality follows the target's Equals and
        /// GetHashCode.
        /// </summary>
        private readonly Dictionary<ISwControllerTarget, PublisherContainer> m_publisherDictionary;

        public OnlineProjectPublisherService(IOnlineService onlineService, IOnlineNotificationRegistryService notificationRegistryService, IPublisherFactoryForGoingOnline publisherFactory)
        {
            if (onlineService == null)
            {
                throw new ArgumentNullException(nameof(onlineService));
            }

            if (notificationRegistryService == null)
            {
                throw new ArgumentNullException(nameof(notificationRegistryService));
            }

            if (publisherFactory == null)
            {
                throw new ArgumentNullException(nameof(publisherFactory));
            }

            m_onlineService = onlineService;
            m_notificationRegistryService = notificationRegistryService;
            m_publisherFactory = publisherFactory;
            m_publisherDictionary = new Dictionary<ISwControllerTarget, PublisherContainer>();
        }

        public void StartPublishingFor(ISwControllerTarget onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            // Starting a target that is already registered throws, so a target must be stopped
            // before it can be started again.
            if (m_publisherDictionary.ContainsKey(onlineTarget))
            {
                throw new InvalidOperationException("target is already registered!");
            }

            // May be null; CreatePublishers then skips the publishers that need an offline target.
            var offlineTarget = m_onlineService.FindOfflineTarget(onlineTarget);

            var publishers = CreatePublishers(onlineTarget, offlineTarget);
            m_publisherDictionary.Add(onlineTarget, publishers);
        }

        public void StopPublishingFor(ISwControllerTarget onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            if (m_publisherDictionary.TryGetValue(onlineTarget, out var publisher))
            {
                m_publisherDictionary.Remove(onlineTarget);
                publisher.Dispose();
            }
        }

        private PublisherContainer CreatePublishers(ISwControllerTarget onlineTarget, ISwControllerTarget offlineTarget)
        {
            bool isTargetOnline = m_onlineService.IsTargetOnline(onlineTarget, true);

            // The online state read above is handed to the switch as its starting value.
            var onlineStateSwitch = new OnlineStatePublishSwitch(onlineTarget, m_notificationRegistryService, isTargetOnline);

            var publishers = new PublisherContainer(m_notificationRegistryService, onlineTarget, onlineStateSwitch);

            // With an offline target the group holds seven publishers; without one, only the two
            // added after this block.
            if (offlineTarget != null)
            {
                publishers.Add(m_publisherFactory.CreateSwBlockChangePublisher(offlineTarget, onlineTarget, onlineStateSwitch));
                publishers.Add(m_publisherFactory.CreateFingerprintChangePublisher(offlineTarget, onlineTarget, onlineStateSwitch));
                publishers.Add(m_publisherFactory.CreateDocumentFingerprintChangePublisher(offlineTarget, onlineTarget, onlineStateSwitch));
                publishers.Add(m_publisherFactory.CreateOBEventChangePublisher(offlineTarget, onlineTarget, onlineStateSwitch));
                publishers.Add(m_publisherFactory.CreateTagModifiedPublisher(offlineTarget, onlineTarget, onlineStateSwitch));
            }

            // This publisher gets no switch, so it is the only one in the group not gated by the
            // online-state switch.
            publishers.Add(m_publisherFactory.CreateOnlineTargetOnlineStatePublisher(onlineTarget));
            // Receives offlineTarget even when it is null, so the factory has to cope with a
            // missing offline target.
            publishers.Add(m_publisherFactory.CreateOnlineTargetContentChangePublisher(offlineTarget, onlineTarget, onlineStateSwitch));

            return publishers;
        }

        #region IDisposable Support

        /// <summary>
        /// Owns a target's publish switch and all publishers created for it, so one Dispose call
        /// releases the whole group.
        /// </summary>
        class PublisherContainer : IDisposable
        {
            private List<IDisposable> m_publishers;
            private IDisposable m_publishSwitch;
            private ISwControllerTarget m_onlineTarget;
            private IOnlineNotificationRegistryService m_notificationRegistryService;

            public PublisherContainer(IOnlineNotificationRegistryService notificationRegistryService, ISwControllerTarget onlineTarget, IDisposable publishSwitch)
            {
                m_notificationRegistryService = notificationRegistryService;
                m_onlineTarget = onlineTarget;
                m_publishSwitch = publishSwitch;
                m_publishers = new List<IDisposable>();
            }

            public void Add(IDisposable publisher)
            {
                m_publishers.Add(publisher);
            }

            public void Dispose()
            {
                // The switch is disposed first, then the publishers, and each publisher's own
                // Dispose still detaches from the switch events.
                m_publishSwitch.Dispose();

                foreach (var publisher in m_publishers)
                {
                    publisher.Dispose();
                }

                m_publishers.Clear();
                // The fields are set to null, so the container must not be used again after
                // Dispose.
                m_publishers = null;
                m_onlineTarget = null;
                m_publishSwitch = null;
                m_notificationRegistryService = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Every remaining group is disposed, then the dictionary is emptied.
                    foreach (var publisher in m_publisherDictionary.Values)
                    {
                        publisher.Dispose();
                    }

                    m_publisherDictionary.Clear();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
