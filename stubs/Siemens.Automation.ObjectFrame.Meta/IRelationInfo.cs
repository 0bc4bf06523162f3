// Stands in for the host framework's object frame: the meta information of a relation.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IRelationInfo
    {
        RelationId Id { get; }

        string Name { get; }
    }
}
