// Stands in for the host framework's object frame: the meta model of the object frame.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IMetaInfo
    {
        IObjectTypeInfo GetObjectType(TypeId typeId);

        IObjectTypeInfo GetObjectType(string className);

        IRelationInfo GetRelation(RelationId relationId);

        IRelationInfo GetRelation(string relationName);

        IAttributeSetInfo GetAttributeSet(string attributeSetName);
    }
}
