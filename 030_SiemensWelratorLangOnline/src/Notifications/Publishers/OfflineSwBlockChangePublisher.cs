namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
    using Siemens.Welrator.Lang.Online.RequiredServices;

    /// <summary>
    /// Allows the standard observer entity <see cref="IOfflineSwBlockChangeObserver"/> to take part in the publisher/subscriber pattern.
    ///
    /// The notifications are exclusively published as long as a <see cref="IPublishSwitch"/> is in the ON state.
    /// Further, it filters the incoming change notifications and propagates its own notifications to any (notifications) brokers.
    /// </summary>
    internal class OfflineSwBlockChangePublisher : IDisposable
    {
        private readonly IOfflineSwBlockChangeObserver m_blockChangeObserver;
        private readonly INotificationBroker<OfflineBlockChangeNotification> m_notificationBroker;
        private readonly IPublishSwitch m_publishSwitch;
        private bool m_disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineSwBlockChangePublisher" /> class.
        /// </summary>
        /// <param name="blockChangeObserver">block observer which defines the domain of the propagated changes (e.g. add, modified, removed sub sets)</param>
        /// <param name="notificationBroker">sending notifications about block changes.</param>
        /// <param name="publishSwitch">switch to allow publishing of notifications.</param>
        public OfflineSwBlockChangePublisher(IOfflineSwBlockChangeObserver blockChangeObserver, IPublishSwitch publishSwitch, INotificationBroker<OfflineBlockChangeNotification> notificationBroker)
        {
            if (blockChangeObserver == null)
            {
                throw new ArgumentNullException(nameof(blockChangeObserver));
            }

            if (publishSwitch == null)
            {
                throw new ArgumentNullException(nameof(publishSwitch));
            }

            if (notificationBroker == null)
            {
                throw new ArgumentNullException(nameof(notificationBroker));
            }

            m_blockChangeObserver = blockChangeObserver;
            m_publishSwitch = publishSwitch;
            m_notificationBroker = notificationBroker;

            m_publishSwitch.On += ((Action)this.SubscribeToBlockChangeObserver);
            m_publishSwitch.Off += ((Action)this.UnsubscribeFromBlockChangeObserver);
        }

        /// <summary>
        /// Unlike the generic publisher this does not check disposal; Dispose removes the switch
        /// handlers first, so no later On can reach it.
        /// </summary>
        private void SubscribeToBlockChangeObserver()
        {
            m_blockChangeObserver.SwBlocksChanged += OnSwBlocksChanged;
        }

        private void UnsubscribeFromBlockChangeObserver()
        {
            m_blockChangeObserver.SwBlocksChanged -= OnSwBlocksChanged;
        }

        /// <summary>
        /// The three sets are passed on unchanged in one notification; filtering is limited to the
        /// switch and disposal state.
        /// </summary>
        private void OnSwBlocksChanged(IEnumerable<ISoftwareBlock> addedBlocks, IEnumerable<ISoftwareBlock> modifiedBlocks, IEnumerable<ISoftwareBlock> deletedBlocks)
        {
            if (CanPropagateNotifications())
            {
                m_notificationBroker.Notify(new OfflineBlockChangeNotification(addedBlocks, modifiedBlocks, deletedBlocks));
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
                if (disposing)
                {
                    // Switch handlers come off before the observer handler so a concurrent toggle
                    // cannot add the observer handler back.
                    m_publishSwitch.On -= ((Action)SubscribeToBlockChangeObserver);
                    m_publishSwitch.Off -= ((Action)UnsubscribeFromBlockChangeObserver);

                    this.UnsubscribeFromBlockChangeObserver();
                }

                m_disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
