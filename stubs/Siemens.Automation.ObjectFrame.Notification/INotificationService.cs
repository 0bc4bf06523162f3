// Stands in for the host framework's object frame: the notification service of a context, which
// reports the changes of the objects of the given types (or of the given objects) to its subscribers.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface INotificationService
    {
        NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, IEnumerable<TypeId> typeIds, ModelChangedNotificationHandler handler);

        NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, TypeId typeId, ModelChangedNotificationHandler handler);

        NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObject coreObject, ModelChangedNotificationHandler handler);

        NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObjectCollection coreObjects, ModelChangedNotificationHandler handler);

        void UnsubscribeNotification(NotificationId notificationId);
    }
}
