// Stands in for the host framework's object frame: a relation as the objects in memory know it, by its id.
namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class RelationInfo : IRelationInfo
    {
        internal RelationInfo(RelationId id)
        {
            Id = id;
        }

        public RelationId Id { get; }
    }
}
