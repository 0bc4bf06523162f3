namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// Receives the notifications of one type that a notification broker hands out.
    /// </summary>
    public interface INotificationConsumer<TNotification>
    {
        /// <summary>
        /// Called with each notification the consumer subscribed to.
        /// </summary>
        void OnNotify(TNotification notification);
    }
}
