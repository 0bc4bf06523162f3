namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The notification broker, as its users call it.
    /// </summary>
    public interface INotificationBroker<TNotification>
    {
        /// <summary>Hands the notification to the consumers subscribed to it.</summary>
        void Notify(TNotification notification);
    }
}
