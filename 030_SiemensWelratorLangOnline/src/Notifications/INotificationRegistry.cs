/*
 * Lets consumers subscribe to and unsubscribe from notifications of a single type.
 */
namespace Siemens.Welrator.Lang.Online.Notifications
{
    internal interface INotificationRegistry<TNotification>
    {
        void Subscribe(INotificationConsumer<TNotification> consumer);
        void Unsubscribe(INotificationConsumer<TNotification> consumer);
    }
}
