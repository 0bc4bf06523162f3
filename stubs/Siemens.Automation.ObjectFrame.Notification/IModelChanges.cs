// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.IModelChanges.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IModelChanges
    {
        System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ObjectId> GetChangedObjects(NotificationId notificationId);
        IObjectChanges GetObjectChanges(Siemens.Automation.ObjectFrame.ObjectId objectId);
    }
}
