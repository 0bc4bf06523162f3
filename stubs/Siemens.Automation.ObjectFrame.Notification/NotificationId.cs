// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.NotificationId.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public struct NotificationId
    {
    }
}
