// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.void ModelChangedNotificationHandler(object sender, IModelChanges changes).
namespace Siemens.Automation.ObjectFrame.Notification
{
    public delegate void ModelChangedNotificationHandler(object sender, IModelChanges changes);
}
