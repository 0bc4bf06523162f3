namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Interfaces
{
    using Notification.Manager;
    using Notification.Manager.Interfaces;

    /// <summary>
    /// One queued notification; the handler is supplied only when the entry is handled.
    /// </summary>
    internal interface INotificationQueueEntry
    {  
        /// <summary>
        /// The key the entry was queued under.
        /// </summary>
        SubscriptionKeys NotificationType { get; }
        /// <summary>
        /// Method to handle the notification by calling methods on the notification handler. 
        /// </summary>
        void HandleNotification(IIdentNotificationHandler notificationHandler);
    }

}
