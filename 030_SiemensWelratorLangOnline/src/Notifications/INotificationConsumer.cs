namespace Siemens.Welrator.Lang.Online.Notifications
{
    /// <summary>
    /// Receives the online notifications of one type that it subscribed to at a notification registry.
    /// </summary>
    public interface INotificationConsumer<in TNotification>
    {
        /// <summary>
        /// Called with each notification the consumer subscribed to.
        /// </summary>
        void OnNotify(TNotification notification);
    }
}
