// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.IAttributeChange:
// an attribute of an object that changed.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IAttributeChange
    {
        string AttributeSetName { get; }

        string AttributeName { get; }
    }
}
