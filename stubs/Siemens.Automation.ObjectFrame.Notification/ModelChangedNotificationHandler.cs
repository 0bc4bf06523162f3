// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.ModelChangedNotificationHandler.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public delegate void ModelChangedNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges);
}
