// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.ILinkChange.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface ILinkChange
    {
    }
}
