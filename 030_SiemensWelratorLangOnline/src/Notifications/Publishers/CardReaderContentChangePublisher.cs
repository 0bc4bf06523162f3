/*
 * Turns card reader events into content-change notifications on a single broker. The constructor
 * subscribes to BlockDeleted and CardReaderContentChanged at once, with no publish switch, so the
 * publisher is live from creation. Both handlers push the same default notification value and
 * ignore any event details. Dispose removes both handlers and sets the disposed flag, which the
 * handlers check so that an event arriving after disposal publishes nothing.
 */
namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
    using Siemens.Welrator.Lang.Online.RequiredServices;

    /// <summary>
    /// Publisher which updates all listeners attached to the relevant notificationbroker
    /// of a card reader.
    /// </summary>
    internal class CardReaderContentChangePublisher: IDisposable
    {
        private readonly ICardReaderService m_cardReaderService;
        private readonly INotificationBroker<OnlineContentChangeNotification> m_notificationBroker;
        private bool m_disposed;

        public CardReaderContentChangePublisher(ICardReaderService cardReaderService, INotificationBroker<OnlineContentChangeNotification> notificationBroker)
        {
            if (cardReaderService == null)
            {
                throw new ArgumentNullException(nameof(cardReaderService));
            }
            if (notificationBroker == null)
            {
                throw new ArgumentNullException(nameof(notificationBroker));
            }

            m_cardReaderService = cardReaderService;
            m_notificationBroker = notificationBroker;
            // From here on the card reader service holds a reference to this instance until
            // Dispose removes the handlers.
            m_cardReaderService.BlockDeleted += new Action<IEnumerable<ISoftwareBlock>>(this.OnCardReaderBlockDeleted);
            m_cardReaderService.CardReaderContentChanged += new Action(this.OnCardReaderContentChanged);
        }

        private void OnCardReaderBlockDeleted(IEnumerable<ISoftwareBlock> blocks)
        {
            if (m_disposed)
            {
                return;
            }

            // Sends default(OnlineContentChangeNotification), so listeners learn only that content
            // changed; the deleted blocks are not forwarded.
            m_notificationBroker.Notify(default);
        }

        private void OnCardReaderContentChanged()
        {
            if (m_disposed)
            {
                return;
            }

            m_notificationBroker.Notify(default);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    // Removing a newly created delegate works because delegate equality compares
                    // target and method, so it matches the handler added in the constructor.
                    m_cardReaderService.BlockDeleted -= new Action<IEnumerable<ISoftwareBlock>>(this.OnCardReaderBlockDeleted);
                    m_cardReaderService.CardReaderContentChanged -= new Action(this.OnCardReaderContentChanged);
                }

                // The flag is set even when disposing is false, so both handlers stop publishing
                // in every case.
                m_disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
