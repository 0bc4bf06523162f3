using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Notifications
{
    /// <summary>
    /// The online notification registry service, as its users call it.
    /// </summary>
    public interface IOnlineNotificationRegistryService
    {
        /// <summary>Lets the consumer receive the notifications of the type about the target.</summary>
        void Subscribe<TNotification>(ISwControllerTarget onlineTarget, INotificationConsumer<TNotification> consumer);

        /// <summary>Ends what <see cref="Subscribe{TNotification}"/> began.</summary>
        void Unsubscribe<TNotification>(ISwControllerTarget onlineTarget, INotificationConsumer<TNotification> consumer);
    }
}
