namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The notification broker, as its users call it.
    /// </summary>
    public interface INotificationBroker<TNotification>
    {
    }
}
