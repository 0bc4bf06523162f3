// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.
namespace Siemens.Automation.ObjectFrame.Notification
{
    [System.Flags]
    public enum ModelChangeTypes
    {
        None = 0, ObjectAdded = 1, ObjectRemoved = 2, AttributeChanged = 4, LinkAdded = 8, LinkRemoved = 16
    }
}
