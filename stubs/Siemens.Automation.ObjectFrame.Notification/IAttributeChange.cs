// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.IAttributeChange.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IAttributeChange
    {
    }
}
