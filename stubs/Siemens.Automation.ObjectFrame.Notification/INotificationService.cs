// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.INotificationService.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface INotificationService
    {
        NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, Siemens.Automation.ObjectFrame.ICoreObject coreObject, ModelChangedNotificationHandler handler);
        NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, Siemens.Automation.ObjectFrame.ICoreObjectCollection coreObjects, ModelChangedNotificationHandler handler);
        NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, Siemens.Automation.ObjectFrame.Meta.TypeId typeId, ModelChangedNotificationHandler handler);
        NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.Meta.TypeId> typeIds, ModelChangedNotificationHandler handler);
        void UnsubscribeNotification(NotificationId notificationId);
    }
}
