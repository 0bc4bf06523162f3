// Stands in for the host framework's object frame: a relation of the meta model.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IRelationInfo
    {
        RelationId Id { get; }

        string Name { get; }
    }
}
