// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.IObjectChanges.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IObjectChanges
    {
        System.Collections.Generic.IList<IAttributeChange> GetChangedAttributes();
        System.Collections.Generic.IList<ILinkChange> GetChangedLinks();
    }
}
