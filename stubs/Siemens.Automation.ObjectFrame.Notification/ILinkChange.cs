// Stands in for the host framework's object frame: a link of an object through a relation that was
// added or removed.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface ILinkChange
    {
        IRelationInfo Relation { get; }

        ICoreObject LinkDestination { get; }

        bool IsAdded { get; }

        bool IsRemoved { get; }
    }
}
