// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.ILinkChange:
// a link of an object that was added or removed.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface ILinkChange
    {
        RelationId Relation { get; }

        ObjectId Target { get; }

        bool Added { get; }
    }
}
