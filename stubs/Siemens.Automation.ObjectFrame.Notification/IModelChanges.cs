// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.IModelChanges.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IModelChanges
    {
    }
}
