// Stands in for the host framework's object frame: what the notification service calls with the
// changes a subscription asked for.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public delegate void ModelChangedNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges);
}
