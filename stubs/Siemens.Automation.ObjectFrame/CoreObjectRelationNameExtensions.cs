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
        /// <returns>The position of the new link among the relation's links.</returns>
        public static int AddLink(this ICoreObject coreObject, string relationName, ICoreObject target)
        {
            return coreObject.AddLink(NamedRelation(coreObject, relationName).Id, target);
        }

        /// <summary>Links each target through the relation of the name, in order.</summary>
        /// <returns>The position of the last link added (-1 for no target).</returns>
        public static int AddLinks(this ICoreObject coreObject, string relationName, ICoreObject[] targets)
        {
            return coreObject.AddLinks(NamedRelation(coreObject, relationName).Id, targets);
        }

        /// <summary>Links the target through the relation of the name at the position among its links.</summary>
        public static int InsertLink(this ICoreObject coreObject, string relationName, ICoreObject target, int index)
        {
            return coreObject.InsertLink(NamedRelation(coreObject, relationName).Id, target, index);
        }

        /// <summary>Removes the link through the relation of the name to the target; a name no relation has holds no links.</summary>
        public static void RemoveLink(this ICoreObject coreObject, string relationName, ICoreObject target)
        {
            IRelationInfo relation = RelationOf(coreObject, relationName);
            if (relation != null)
                coreObject.RemoveLink(relation.Id, target);
        }

        /// <summary>Removes every link through the relation of the name.</summary>
        public static void RemoveLinks(this ICoreObject coreObject, string relationName)
        {
            IRelationInfo relation = RelationOf(coreObject, relationName);
            if (relation != null)
                coreObject.RemoveLinks(relation.Id);
        }

        /// <summary>Removes the links through the relation of the name to each target.</summary>
        public static void RemoveLinks(this ICoreObject coreObject, string relationName, ICoreObject[] targets)
        {
            IRelationInfo relation = RelationOf(coreObject, relationName);
            if (relation != null)
                coreObject.RemoveLinks(relation.Id, targets);
        }

        /// <summary>The objects linked through the relation of the name that are of one of the types (all for none).</summary>
        public static ICoreObjectCollection GetLinkedObjects(this ICoreObject coreObject, string relationName, IObjectTypeInfo[] objectTypes, GetLinkedObjectsFlags flags)
        {
            IRelationInfo relation = RelationOf(coreObject, relationName);
            return relation == null ? new CoreObjectCollection() : coreObject.GetLinkedObjects(relation.Id, objectTypes, flags);
        }

        public static ICoreObjectCollection GetLinkedObjects(this ICoreObject coreObject, string relationName, IObjectTypeInfo objectType, GetLinkedObjectsFlags flags)
        {
            IRelationInfo relation = RelationOf(coreObject, relationName);
            return relation == null ? new CoreObjectCollection() : coreObject.GetLinkedObjects(relation.Id, objectType, flags);
        }

        public static ICoreObjectCollection TryGetLinkedObjects(this ICoreObject coreObject, string relationName, IObjectTypeInfo[] objectTypes, GetLinkedObjectsFlags flags)
        {
            return GetLinkedObjects(coreObject, relationName, objectTypes, flags);
        }

        private static IRelationInfo NamedRelation(ICoreObject coreObject, string relationName)
        {
            return RelationOf(coreObject, relationName)
                ?? throw new System.ArgumentException("No relation is named " + relationName + ".", nameof(relationName));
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
