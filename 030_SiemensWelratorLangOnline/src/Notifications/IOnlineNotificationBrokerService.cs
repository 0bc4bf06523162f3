using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;

namespace Siemens.Welrator.Lang.Online.Notifications
{
    /// <summary>
    /// The online notification broker service, as its users call it.
    /// </summary>
    public interface IOnlineNotificationBrokerService
    {
        /// <summary>The broker that hands the notifications of the type about the target to their consumers.</summary>
        INotificationBroker<TNotification> GetNotificationBroker<TNotification>(ISwControllerTarget onlineTarget);
    }
}
