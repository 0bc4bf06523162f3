/*
 * Sends a content-change notification when the classic blocks browser is asked to browse this
 * publisher's partner offline target. The publish switch's On event subscribes to
 * BrowsingRequested and its Off event unsubscribes. Each request carries a target, and only a
 * request whose target equals the stored partner produces a notification, and only while the
 * switch is on and the publisher is not disposed. Dispose sets the disposed flag first and then
 * detaches from the switch and the browser.
 */
namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    using System;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
    using Siemens.Welrator.Lang.Online.RequiredServices;

    /// <summary>
    /// Publishes the <see cref="OnlineContentChangeNotification"/> when the block list of a <see cref="ISwControllerClassicTarget"/> changes.
    /// </summary>
    internal class OnlineClassicTargetContentChangePublisher : IDisposable
    {
        /// <summary>
        /// The notification is about online content, but it is triggered by a request for this
        /// offline target, matched with Equals on every request.
        /// </summary>
        private readonly ISwControllerClassicTarget m_partnerOfflineTarget;
        private readonly IClassicProgramBlocksBrowser m_browser;
        private readonly INotificationBroker<OnlineContentChangeNotification> m_notificationBroker;
        private readonly IPublishSwitch m_publishSwitch;
        private bool m_disposed;

        public OnlineClassicTargetContentChangePublisher(
            ISwControllerClassicTarget partnerOfflineTarget,
            IClassicProgramBlocksBrowser browser,
            IPublishSwitch publishSwitch,
            INotificationBroker<OnlineContentChangeNotification> notificationBroker)
        {
            if (partnerOfflineTarget == null)
            {
                throw new ArgumentNullException(nameof(partnerOfflineTarget));
            }

            if (browser == null)
            {
                throw new ArgumentNullException(nameof(browser));
            }

            if (publishSwitch == null)
            {
                throw new ArgumentNullException(nameof(publishSwitch));
            }

            if (notificationBroker == null)
            {
                throw new ArgumentNullException(nameof(notificationBroker));
            }

            m_partnerOfflineTarget = partnerOfflineTarget;
            m_browser = browser;
            m_publishSwitch = publishSwitch;
            m_notificationBroker = notificationBroker;

            // The switch state is not read here, so nothing is observed until the switch raises
            // On.
            m_publishSwitch.On += ((Action)SubscribeToBrowsingRequested);
            m_publishSwitch.Off += ((Action)UnsubscribeFromBrowsingRequested);
        }

        private void SubscribeToBrowsingRequested()
        {
            m_browser.BrowsingRequested += ((Action<ISwControllerClassicTarget>)OnBrowsingRequested);
        }

        private void UnsubscribeFromBrowsingRequested()
        {
            m_browser.BrowsingRequested -= ((Action<ISwControllerClassicTarget>)OnBrowsingRequested);
        }

        private void OnBrowsingRequested(ISwControllerClassicTarget offlineTarget)
        {
            // Several publishers can listen to one browser: with partners A and B, a request for B
            // fails the Equals check in A's publisher and notifies only B's broker.
            if (CanPropagateNotifications() && m_partnerOfflineTarget.Equals(offlineTarget))
            {
                m_notificationBroker.Notify(default);
            }
        }

        private bool CanPropagateNotifications()
        {
            return m_publishSwitch.IsOn && !m_disposed;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                // The flag is set before the handlers are removed, so a request arriving while
                // Dispose is still running already sees the publisher as disposed and publishes
                // nothing.
                m_disposed = true;

                if (disposing)
                {
                    m_publishSwitch.On -= ((Action)SubscribeToBrowsingRequested);
                    m_publishSwitch.Off -= ((Action)UnsubscribeFromBrowsingRequested);

                    this.UnsubscribeFromBrowsingRequested();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
