// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.
namespace Siemens.Automation.ObjectFrame.Notification
{
    [System.Flags]
    public enum ModelChangeTypes
    {
    }
}
