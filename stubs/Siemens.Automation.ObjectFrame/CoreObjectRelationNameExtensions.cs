// Stand-in for the host framework: the object frame's lookup of linked objects by the relation's name (a relation of
// the object's type, else of the model); a relation of no known name holds no links.
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectRelationNameExtensions
    {
        /// <summary>The objects linked to the object through the relation of the name; none where no relation has it.</summary>
        public static ICoreObjectCollection GetLinkedObjects(this ICoreObject coreObject, string relationName, GetLinkedObjectsFlags flags)
        {
            IRelationInfo relation = RelationOf(coreObject, relationName);
            return relation == null ? new CoreObjectCollection() : coreObject.GetLinkedObjects(relation.Id, flags);
        }

        public static ICoreObjectCollection GetLinkedObjects(this ICoreObject coreObject, string relationName)
        {
            return GetLinkedObjects(coreObject, relationName, GetLinkedObjectsFlags.None);
        }

        /// <summary>The objects linked through the relation of the name, as TryGetLinkedObjects by id; none where no relation has it.</summary>
        public static ICoreObjectCollection TryGetLinkedObjects(this ICoreObject coreObject, string relationName, GetLinkedObjectsFlags flags)
        {
            IRelationInfo relation = RelationOf(coreObject, relationName);
            return relation == null ? new CoreObjectCollection() : coreObject.TryGetLinkedObjects(relation.Id, flags);
        }

        /// <summary>Links the target through the relation of the name; a name no relation has can't be linked through.</summary>
        public static void AddLink(this ICoreObject coreObject, string relationName, ICoreObject target)
        {
            IRelationInfo relation = RelationOf(coreObject, relationName)
                ?? throw new System.ArgumentException("No relation is named " + relationName + ".", nameof(relationName));
            coreObject.AddLink(relation.Id, target);
        }

        /// <summary>The object linked through the relation of the name; null where there is none.</summary>
        public static ICoreObject GetLinkedObject(this ICoreObject coreObject, string relationName)
        {
            return GetLinkedObject(coreObject, relationName, GetLinkedObjectsFlags.None);
        }

        public static ICoreObject GetLinkedObject(this ICoreObject coreObject, string relationName, GetLinkedObjectsFlags flags)
        {
            IRelationInfo relation = RelationOf(coreObject, relationName);
            return relation == null ? null : coreObject.GetLinkedObject(relation.Id, flags);
        }

        private static IRelationInfo RelationOf(ICoreObject coreObject, string relationName)
        {
            return coreObject.GetObjectType()?.Relations.FirstOrDefault(r => r.Name == relationName) ?? coreObject.Context?.Meta.GetRelation(relationName);
        }
    }
}
