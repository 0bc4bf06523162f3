// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification link change.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    internal sealed class LinkChange : ILinkChange
    {
        internal LinkChange(RelationId relation, ObjectId target, bool added)
        {
            Relation = relation;
            Target = target;
            Added = added;
        }

        public RelationId Relation { get; }
        public ObjectId Target { get; }
        public bool Added { get; }
    }
}
