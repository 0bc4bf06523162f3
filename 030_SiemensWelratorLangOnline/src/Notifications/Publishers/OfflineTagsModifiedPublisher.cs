/*
 * Republishes tag changes of an offline target as OfflineTagsModifiedNotification while a publish
 * switch is on. The switch's On event subscribes the handler to the tag observer and its Off event
 * unsubscribes it, so the observer is only listened to between those two events. The handler
 * checks IsOn and the disposed flag again before notifying. Dispose detaches from the switch and
 * from the observer.
 */
namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    using System;
    using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
    using Siemens.Welrator.Lang.Online.RequiredServices;

    internal class OfflineTagsModifiedPublisher : IDisposable
    {
        private readonly INotificationBroker<OfflineTagsModifiedNotification> m_notificationBroker;
        private readonly IPublishSwitch m_publishSwitch;
        private readonly IOfflineTargetTagObserver m_tagObserver;
        private bool m_disposed;

        public OfflineTagsModifiedPublisher(IOfflineTargetTagObserver tagObserver, IPublishSwitch publishSwitch, INotificationBroker<OfflineTagsModifiedNotification> notificationBroker)
        {
            if (tagObserver == null)
            {
                throw new ArgumentNullException("tagObserver");
            }

            if (publishSwitch == null)
            {
                throw new ArgumentNullException("publishSwitch");
            }

            if (notificationBroker == null)
            {
                throw new ArgumentNullException("notificationBroker");
            }

            m_tagObserver = tagObserver;
            m_publishSwitch = publishSwitch;
            m_notificationBroker = notificationBroker;

            // The constructor does not read IsOn, so if the switch is already on at construction,
            // tag changes are ignored until the switch next raises On.
            m_publishSwitch.On += ((Action)this.SubscribeToTagChanges);
            m_publishSwitch.Off += ((Action)this.UnsubscribeFromTagChanges);
        }

        private void SubscribeToTagChanges()
        {
            // Two On events without an Off between them add the handler twice, and each tag change
            // would then notify twice.
            m_tagObserver.TagsChanged += OnTagsModified;
        }

        private void UnsubscribeFromTagChanges()
        {
            m_tagObserver.TagsChanged -= OnTagsModified;
        }

        private void OnTagsModified()
        {
            if (CanPropagateNotifications())
            {
                // Sends the default notification value, so listeners learn only that tags changed,
                // not which ones.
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
                if (disposing)
                {
                    m_publishSwitch.On -= ((Action)SubscribeToTagChanges);
                    m_publishSwitch.Off -= ((Action)UnsubscribeFromTagChanges);

                    // Called whatever the switch state, because this class does not track whether
                    // it is currently subscribed.
                    this.UnsubscribeFromTagChanges();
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
