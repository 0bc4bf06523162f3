// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.NotificationType.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public enum NotificationType
    {
        Read, Write, Update, BeforeModifyCollections
    }
}
