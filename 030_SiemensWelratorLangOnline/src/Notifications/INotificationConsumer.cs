namespace Siemens.Welrator.Lang.Online.Notifications
{
    /// <summary>
    /// Receives the online notifications of one type that it subscribed to at a notification registry.
    /// </summary>
    public interface INotificationConsumer<in TNotification>
    {
        void OnNotify(TNotification notification);
    }
}
