// Stand-in for the host framework's object frame: the links of an object by the name of the relation (as the model
// names it, e.g. "LogicalContainer"). The name is looked up in the object's meta model; a relation of no known name
// holds no links.
namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectRelationNameExtensions
    {
        public static ICoreObject GetLinkedObject(this ICoreObject coreObject, string relationName)
        {
            return GetLinkedObject(coreObject, relationName, GetLinkedObjectsFlags.None);
        }

        public static ICoreObject GetLinkedObject(this ICoreObject coreObject, string relationName, GetLinkedObjectsFlags flags)
        {
            Meta.IRelationInfo relation = RelationOf(coreObject, relationName);
            return relation == null ? null : coreObject.GetLinkedObject(relation.Id, flags);
        }

        public static ICoreObjectCollection GetLinkedObjects(this ICoreObject coreObject, string relationName, GetLinkedObjectsFlags flags)
        {
            Meta.IRelationInfo relation = RelationOf(coreObject, relationName);
            return relation == null ? new CoreObjectCollection() : coreObject.GetLinkedObjects(relation.Id, flags);
        }

        private static Meta.IRelationInfo RelationOf(ICoreObject coreObject, string relationName)
        {
            return coreObject == null || relationName == null ? null : coreObject.Persistence?.Meta?.GetRelation(relationName);
        }
    }
}
