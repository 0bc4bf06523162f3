// Stands in for the host framework's object frame: the kind of notification a subscriber asks for.
// The context in memory reports every change at once, under the kind each subscription asked for.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public enum NotificationType
    {
        Writes,
        Updates,
    }
}
