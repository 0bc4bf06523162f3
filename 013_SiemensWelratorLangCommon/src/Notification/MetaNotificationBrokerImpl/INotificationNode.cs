namespace Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerImpl
{
    /// <summary>
    ///     Internal hierarchically structure to organise the subscriptions in a broker to recipients with descriptions.
    /// </summary>
    internal interface INotificationNode
    {
        /// <summary>
        ///     Add a new subscription
        /// </summary>
        void AddSubscription(IMetaSubscription subscription);

        /// <summary>
        ///     Removes a subscription.
        /// </summary>
        void RemoveSubscription(IMetaSubscription subscription);

        /// <summary>
        ///     Suspends all notifications.
        /// </summary>
        void Suspend();

        /// <summary>
        ///     Resumes the suspended state.
        /// </summary>
        /// <param name="sendNotifications">Send notification directly after resume or schedule them till next observers.</param>
        void Resume(bool sendNotifications);

        /// <summary>
        ///     Gets a value indicating whether the node has no subscriptions.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        ///     Gets the current descriptor.
        /// </summary>
        NotificationDescriptor Descriptor { get; }

        /// <summary>
        ///     Clears all subscriptions.
        /// </summary>
        void Clear();
    }
}
