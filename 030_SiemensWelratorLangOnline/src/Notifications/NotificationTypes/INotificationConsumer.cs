namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The notification consumer, as its users call it.
    /// </summary>
    public interface INotificationConsumer<TNotification>
    {
    }
}
