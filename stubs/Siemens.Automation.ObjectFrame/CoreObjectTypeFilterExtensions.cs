// Stand-in for the host framework's object frame: the linked objects of a relation that are of given types.
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectTypeFilterExtensions
    {
        /// <summary>Whether the object is of the type or of one derived from it.</summary>
        public static bool IsTypeOf(this ICoreObject coreObject, IObjectTypeInfo objectType)
        {
            return coreObject.GetObjectType().IsTypeOf(objectType);
        }

        /// <summary>The objects linked through the relation that are of the type (all for no type).</summary>
        public static ICoreObjectCollection GetLinkedObjects(this ICoreObject coreObject, RelationId relation, IObjectTypeInfo objectType, GetLinkedObjectsFlags flags)
        {
            return GetLinkedObjects(coreObject, relation, objectType == null ? null : new[] { objectType }, flags);
        }

        /// <summary>The objects linked through the relation that are of one of the types (all for none).</summary>
        public static ICoreObjectCollection GetLinkedObjects(this ICoreObject coreObject, RelationId relation, IObjectTypeInfo[] objectTypes, GetLinkedObjectsFlags flags)
        {
            ICoreObjectCollection linked = coreObject.GetLinkedObjects(relation, flags);
            if (linked == null || objectTypes == null || objectTypes.All(type => type == null))
                return linked;
            return new CoreObjectCollection(linked.Cast<ICoreObject>().Where(linkedObject =>
                objectTypes.Any(type => type != null && type.FullName != null && linkedObject.IsTypeOf(type.FullName))).ToList());
        }

        /// <summary>As <see cref="GetLinkedObjects(ICoreObject, RelationId, IObjectTypeInfo, GetLinkedObjectsFlags)"/>: an object in memory has all its links at hand.</summary>
        public static ICoreObjectCollection TryGetLinkedObjects(this ICoreObject coreObject, RelationId relation, IObjectTypeInfo objectType, GetLinkedObjectsFlags flags)
        {
            return GetLinkedObjects(coreObject, relation, objectType, flags);
        }

        public static ICoreObjectCollection TryGetLinkedObjects(this ICoreObject coreObject, RelationId relation, IObjectTypeInfo[] objectTypes, GetLinkedObjectsFlags flags)
        {
            return GetLinkedObjects(coreObject, relation, objectTypes, flags);
        }
    }
}
