// Stands in for the host framework's object frame: a link of an object in memory added or removed.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    internal sealed class LinkChange : ILinkChange
    {
        internal LinkChange(RelationId relation, ICoreObject linkDestination, bool isAdded)
        {
            Relation = new RelationInfo(relation);
            LinkDestination = linkDestination;
            IsAdded = isAdded;
        }

        public IRelationInfo Relation { get; }

        public ICoreObject LinkDestination { get; }

        public bool IsAdded { get; }

        public bool IsRemoved => !IsAdded;
    }
}
