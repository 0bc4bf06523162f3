using System;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    /// <summary>
    /// An subscription interface represents a subscription to BL specific core object notifications.
    /// Objects implementing this interface are managed as shared assets.
    /// They are returned to the caller after subscribing a BLNotificationCallback
    /// at the JaxmBlNotificationBroker (see also IJaxmBlNotificationBroker).
    /// </summary>
    /// <remarks>The comments of ISubscriptionToken are applicable for this interface too.</remarks>
    internal interface ISubscription : IDisposable
    {
        /// <summary>
        /// Gets the identifier of this subscription instance.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the notification type for this subscription which has been passed during subscription.
        /// </summary>
        NotificationType Notification { get; }

        /// <summary>
        /// Gets the subscription token value.
        /// </summary>
        ISubscriptionToken SubscriptionTokenValue { get; }

        /// <summary>
        /// Gets the value which indicates whether or not this subscription can be refreshed.
        /// </summary>
        bool CanRefresh { get; }
    }
}
