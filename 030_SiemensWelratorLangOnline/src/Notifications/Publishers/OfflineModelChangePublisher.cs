namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Online.RequiredServices;

    /// <summary>
    /// Allows standard observer entities to publish notifications through <see cref="INotificationBroker{T}"/>
    /// (via the passed <paramref name="notificationBrokerDelegate"/>) when specific notifications are available.
    ///
    /// The notifications are exclusively published as long as a <see cref="IPublishSwitch"/> is in the ON state.
    /// Further, it filters the incoming change notifications and propagates its own notifications to any (notifications) brokers.
    /// </summary>
    /// <typeparam name="TObject">The type of interest of the notifications which are published.</typeparam>
    internal class OfflineModelChangePublisher<TObject> : IDisposable
    {
        private readonly IOfflineModelChangeObserver<TObject> m_modelObserver;
        private readonly Action<IEnumerable<TObject>> m_notificationBrokerDelegate;
        private readonly IPublishSwitch m_publishSwitch;
        private bool m_disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineModelChangePublisher{TObject}" /> class.
        /// </summary>
        /// <param name="modelObserver">model observer which defines the domain of the propagated changes (e.g. add, modified, removed sub sets)</param>
        /// <param name="publishSwitch">switch to allow publishing of notifications.</param>
        public OfflineModelChangePublisher(IOfflineModelChangeObserver<TObject> modelObserver, IPublishSwitch publishSwitch, Action<IEnumerable<TObject>> notificationBrokerDelegate)
        {
            if (modelObserver == null)
            {
                throw new ArgumentNullException(nameof(modelObserver));
            }

            if (publishSwitch == null)
            {
                throw new ArgumentNullException(nameof(publishSwitch));
            }

            if (notificationBrokerDelegate == null)
            {
                throw new ArgumentNullException(nameof(notificationBrokerDelegate));
            }

            m_notificationBrokerDelegate = notificationBrokerDelegate;
            m_publishSwitch = publishSwitch;
            m_modelObserver = modelObserver;

            m_publishSwitch.On += ((Action)SubscribeToModelChanges);
            m_publishSwitch.Off += ((Action)UnsubscribeFromModelChanges);
        }

        /// <summary>
        /// Runs when the switch turns on; after Dispose it must not subscribe again, or the
        /// observer would keep a disposed publisher alive.
        /// </summary>
        private void SubscribeToModelChanges()
        {
            if (m_disposed)
            {
                return;
            }

            m_modelObserver.ModelChanged += ((Action<IEnumerable<TObject>>)OnModelChanged);
        }

        private void UnsubscribeFromModelChanges()
        {
            m_modelObserver.ModelChanged -= ((Action<IEnumerable<TObject>>)OnModelChanged);
        }

        /// <summary>
        /// The switch and disposal state are checked again because an event may arrive between the
        /// switch turning off and the handler being removed.
        /// </summary>
        private void OnModelChanged(IEnumerable<TObject> changedBlocks)
        {
            if (CanPropagateNotifications())
            {
                m_notificationBrokerDelegate(changedBlocks);
            }
        }

        private bool CanPropagateNotifications()
        {
            return m_publishSwitch.IsOn && !m_disposed;
        }

        /// <summary>
        /// Unsubscribes from the switch first so a late On cannot subscribe again, then removes the
        /// model handler, which is harmless if it was never added.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    m_publishSwitch.On -= ((Action)SubscribeToModelChanges);
                    m_publishSwitch.Off -= ((Action)UnsubscribeFromModelChanges);

                    this.UnsubscribeFromModelChanges();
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
