using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     Creates subscriptions to the creation and deletion of core objects, for one kind of notification.
    /// </summary>
    [PublicUse]
    public interface ICoreObjectLifetimeNotificationService :
        IObservationService<NotificationType, ICoreObjectLifetimeSubscription, ICoreObjectNotifications, ICoreObjectNotification, ICoreObject, ICoreObjectDescription>
    {
    }
}
