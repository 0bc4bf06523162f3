// Stands in for the host framework's object frame: the typed short forms of ICoreObject's lookups.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Extensions
{
    public static class CoreObjectExtensions
    {
        public static T GetAttributeSet<T>(this ICoreObject coreObject) where T : IAttributeSet
        {
            return (T)coreObject.GetAttributeSet(typeof(T));
        }

        /// <summary>The attribute set of the type; with create false, null where the object has none yet.</summary>
        public static T GetAttributeSet<T>(this ICoreObject coreObject, bool create) where T : IAttributeSet
        {
            return (T)coreObject.GetAttributeSet(typeof(T), create);
        }

        /// <summary>The attribute set of the type; with includeInherited, where the object has none, the one of the
        /// object it is derived from.</summary>
        public static T GetAttributeSet<T>(this ICoreObject coreObject, bool create = false, bool includeInherited = false) where T : IAttributeSet
        {
            var own = coreObject.GetAttributeSet(typeof(T), false);
            ICoreObject baseObject = own == null && includeInherited ? coreObject.GetLinkedObject(CoreObject.IsDerivedFrom) : null;
            return baseObject != null ? baseObject.GetAttributeSet<T>(create, true) : (T)(own ?? coreObject.GetAttributeSet(typeof(T), create));
        }

        /// <summary>The short form of <see cref="GetAttributeSet{T}(ICoreObject)"/>.</summary>
        public static T GetAttr<T>(this ICoreObject coreObject) where T : IAttributeSet
        {
            return coreObject.GetAttributeSet<T>();
        }

        /// <summary>Whether the object is of the model class T (or one derived from it).</summary>
        public static bool IsTypeOf<T>(this ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(T));
        }

        public static ICoreObject GetLinkedObject(this ICoreObject coreObject, RelationId relation)
        {
            return coreObject.GetLinkedObject(relation, GetLinkedObjectsFlags.GetDestObjects);
        }

        /// <summary>The object this one was created below, or null.</summary>
        public static ICoreObject GetParent(this ICoreObject coreObject)
        {
            return (coreObject as CoreObjectInMemory)?.Parent;
        }

        /// <summary>The object's name: its expando attribute "Name".</summary>
        public static string GetName(this ICoreObject coreObject)
        {
            return (coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet)?.GetAttribute("Name") as string;
        }

        /// <summary>The object's subtype (e.g. of a system folder): its expando attribute "Subtype".</summary>
        /// <remarks>Generic, so that where the program's own GetCoreSubtype of an ICoreObject is in scope too, that one is taken.</remarks>
        public static string GetCoreSubtype<TCoreObject>(this TCoreObject coreObject) where TCoreObject : ICoreObject
        {
            return (coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet)?.GetAttribute("Subtype") as string;
        }

        /// <summary>The object takes the name: its expando attribute "Name".</summary>
        public static void SetName(this ICoreObject coreObject, string name)
        {
            (coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet)?.SetAttribute("Name", name);
        }
    }
}
