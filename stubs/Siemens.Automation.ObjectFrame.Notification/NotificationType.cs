// Stands in for the host framework's object frame: the kind of notification a subscriber asks for. The
// context in memory reports writes as each change is made, updates once the operation that made them
// (creating an object, deleting it, writing an attribute) is done.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public enum NotificationType
    {
        Writes,
        Updates,
    }
}
