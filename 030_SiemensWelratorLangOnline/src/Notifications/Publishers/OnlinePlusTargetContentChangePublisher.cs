/*
 * Publishes content-change notifications for a plus controller target by holding an online
 * subscription while a publish switch is on. On connects to the target with standard protection
 * and, if the result is Online, asks the target access to subscribe to content changes; the
 * subscription comes back through a callback tied to the connection that asked for it. Off
 * unsubscribes and disposes the connection. The connection works as a session token: a
 * subscription delivered after its session has ended is released at once instead of being stored.
 * Content changes are forwarded only when the publisher is not disposed, a subscription is stored
 * and the switch is on.
 */
namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    using System;
    using System.Threading;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
    using Siemens.Welrator.Lang.Online.RequiredServices;
    using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;

    /// <summary>
    /// Publishes the <see cref="OnlineContentChangeNotification"/> when the block list of a <see cref="ISwControllerPlusTarget"/> changes.
    /// </summary>
    internal class OnlinePlusTargetContentChangePublisher : IDisposable
    {
        private readonly ISwControllerPlusTarget m_target;
        private readonly IOnlineTargetAccess m_onlineTargetAccess;
        private readonly IConnectionService m_connectionService;
        private readonly IPublishSwitch m_publishSwitch;
        private readonly INotificationBroker<OnlineContentChangeNotification> m_notificationBroker;
        /// <summary>
        /// Non-null from a connect attempt until Stop clears it; the creation callback compares
        /// against it by reference to tell whether its session is still current.
        /// </summary>
        private IConnectionSurrogate m_connection;
        /// <summary>
        /// Set only through the creation callback and read and cleared atomically in Stop.
        /// </summary>
        private IOnlineSubscription m_subscription;
        private bool m_disposed;

        public OnlinePlusTargetContentChangePublisher(
            ISwControllerPlusTarget target,
            IOnlineTargetAccess onlineTargetAccess,
            IConnectionService connectionService,
            IPublishSwitch publishSwitch,
            INotificationBroker<OnlineContentChangeNotification> notificationBroker)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (onlineTargetAccess == null)
            {
                throw new ArgumentNullException(nameof(onlineTargetAccess));
            }

            if (connectionService == null)
            {
                throw new ArgumentNullException(nameof(connectionService));
            }

            if (publishSwitch == null)
            {
                throw new ArgumentNullException(nameof(publishSwitch));
            }
            if (notificationBroker == null)
            {
                throw new ArgumentNullException(nameof(notificationBroker));
            }

            m_target = target;
            m_onlineTargetAccess = onlineTargetAccess;
            m_connectionService = connectionService;
            m_publishSwitch = publishSwitch;
            m_notificationBroker = notificationBroker;
            m_connection = null;
            m_subscription = null;

            m_publishSwitch.On += ((Action)StartObservingTheOnlineTargetContent);
            m_publishSwitch.Off += ((Action)StopObservingTheOnlineTargetContent);
        }

        private void StartObservingTheOnlineTargetContent()
        {
            // A non-null connection means a session is still open, so a second On without an Off
            // throws here.
            if (m_connection != null)
            {
                throw new InvalidOperationException("StartObservingTheOnlineTargetContent is called twice without calling StopObservingTheOnlineTargetContent in between!");
            }
            // The out argument writes straight into m_connection whatever the result, and Stop
            // later disposes any non-null value stored there.
            var isConnected = m_connectionService.TryConnect(m_target, NeededProtectionLevel.Standard, out m_connection) == ConnectResult.Online;
            if (isConnected)
            {
                // A local copy is captured so the callback compares against the connection of this
                // session, not against whatever m_connection holds when the callback runs.
                var connection = m_connection;
                m_onlineTargetAccess.SubscribeToContentChanges(connection, subscription => OnSubscriptionCreatedFor(connection, subscription), OnContentChanged);
            }
        }

        private void StopObservingTheOnlineTargetContent()
        {
            // Interlocked.Exchange takes and clears the subscription in one step, so only one
            // caller unsubscribes it, and later content events fail CanPropagateChanges.
            var subscription = Interlocked.Exchange(ref m_subscription, null);
            if (subscription != null)
            {
                // Uses m_connection, which still holds this session's connection because it is
                // cleared only further down.
                m_onlineTargetAccess.UnsubscribeFromContentChanges(m_connection, subscription);
            }

            if (m_connection != null)
            {
                m_connection.Dispose();
                m_connection = null;
            }
        }

        /// <summary>
        /// Stores the subscription of the active session.
        /// </summary>
        private void OnSubscriptionCreated(IOnlineSubscription subscription)
        {
            m_subscription = subscription;
        }

        private void OnSubscriptionCreatedFor(IConnectionSurrogate connection, IOnlineSubscription subscription)
        {
            // Example: On opens connection C1 and requests a subscription, then Off disposes C1
            // and clears m_connection before the callback runs; the callback arrives with C1,
            // ReferenceEquals fails, and the subscription is unsubscribed on C1 instead of being
            // stored.
            if (!m_disposed && ReferenceEquals(connection, m_connection))
            {
                OnSubscriptionCreated(subscription);
                return;
            }

            // The session that requested this subscription has ended, so it is released at once.
            if (subscription != null)
            {
                m_onlineTargetAccess.UnsubscribeFromContentChanges(connection, subscription);
            }
        }

        private void OnContentChanged()
        {
            if (this.CanPropagateChanges())
            {
                m_notificationBroker.Notify(default);
            }
        }

        private bool CanPropagateChanges()
        {
            // Changes reported before the subscription has been stored are dropped.
            return !m_disposed && m_subscription != null && m_publishSwitch.IsOn;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                // The flag is set before stopping, so a subscription callback that runs during or
                // after Dispose takes the release path.
                m_disposed = true;

                if (disposing)
                {
                    m_publishSwitch.On -= ((Action)StartObservingTheOnlineTargetContent);
                    m_publishSwitch.Off -= ((Action)StopObservingTheOnlineTargetContent);

                    StopObservingTheOnlineTargetContent();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
