/*
 * Keeps one card reader publisher for each online controller target. StartPublishingFor gets the
 * target's content-change broker, creates a card reader service for the target and joins both in a
 * CardReaderContentChangePublisher stored under that target. StopPublishingFor removes and
 * disposes the entry, and Dispose disposes every remaining publisher and empties the dictionary.
 * Targets are dictionary keys, so their equality and hash code decide what counts as the same
 * target.
 */
namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.RequiredServices;

    internal class CardReaderPublisherService : IWellknownPublisherService, IDisposable
    {
        private bool disposedValue;
        private readonly ICardReaderServiceFactory m_cardReaderServiceFactory;
        private readonly IOnlineNotificationBrokerService m_notificationBrokerService;
        /// <summary>
        /// The values are typed only as IDisposable because disposal is the only operation this
        /// service performs on them after creation.
        /// </summary>
        private readonly Dictionary<ISwControllerTarget, IDisposable> m_publisherDictionary;

        public CardReaderPublisherService(ICardReaderServiceFactory cardReaderServiceFactory, IOnlineNotificationBrokerService notificationBrokerService)
        {
            if (cardReaderServiceFactory == null)
            {
                throw new ArgumentNullException(nameof(cardReaderServiceFactory));
            }

            if (notificationBrokerService == null)
            {
                throw new ArgumentNullException(nameof(notificationBrokerService));
            }

            m_cardReaderServiceFactory = cardReaderServiceFactory;
            m_notificationBrokerService = notificationBrokerService;
            m_publisherDictionary = new Dictionary<ISwControllerTarget, IDisposable>();
        }

        public void StartPublishingFor(ISwControllerTarget onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            // A second start for the same target throws instead of replacing the entry, so callers
            // must stop a target before starting it again.
            if (m_publisherDictionary.ContainsKey(onlineTarget))
            {
                throw new InvalidOperationException("target is already registered!");
            }

            var notificationBroker = m_notificationBrokerService.GetNotificationBroker<Notifications.NotificationTypes.OnlineContentChangeNotification>(onlineTarget);
            // The publisher is created before Add, so if the card reader service or the publisher
            // constructor throws, nothing is stored for the target.
            var publisher = new CardReaderContentChangePublisher(m_cardReaderServiceFactory.CreateCardReaderService(onlineTarget), notificationBroker);
            m_publisherDictionary.Add(onlineTarget, publisher);
        }

        public void StopPublishingFor(ISwControllerTarget onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            // Stopping an unknown target, or stopping the same target twice, does nothing.
            if (m_publisherDictionary.TryGetValue(onlineTarget, out var publisher))
            {
                // The entry is removed before Dispose, so it is gone even if the publisher's
                // Dispose throws.
                m_publisherDictionary.Remove(onlineTarget);
                publisher.Dispose();
            }
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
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
