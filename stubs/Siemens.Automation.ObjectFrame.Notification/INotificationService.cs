// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.INotificationService.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface INotificationService
    {
    }
}
