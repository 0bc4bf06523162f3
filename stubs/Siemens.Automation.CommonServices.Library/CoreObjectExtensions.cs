// Stands in for the host framework's Siemens.Automation.CommonServices.Library class CoreObjectExtensions, as the PLC
// languages name it: the library's extensions of core objects (beside the object frame's own CoreObjectExtensions).
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library
{
    public static class CoreObjectExtensions
    {
        /// <summary>The library logic object (type, version, instance) of the core object, or null when it is none.</summary>
        public static T GetLogicObject<T>(this Siemens.Automation.ObjectFrame.ICoreObject coreObject) where T : class
        {
            return Siemens.Automation.Basics.ServiceProviderHelper.AccessService<T>(coreObject);
        }

        /// <summary>The library logic objects of type T among the objects the core object links to by the relation.</summary>
        public static System.Collections.Generic.IList<T> GetLinkedLogicObjects<T>(this ICoreObject coreObject, Siemens.Automation.ObjectFrame.Meta.RelationId relation) where T : class
        {
            return coreObject.GetLinkedObjects(relation).Select(linked => linked.GetLogicObject<T>()).Where(logicObject => logicObject != null).ToList();
        }

        /// <summary>Whether the object stands in a library: in a global library's context, or below the project library's root object.</summary>
        public static bool IsInLibrary(this ICoreObject coreObject)
        {
            if (coreObject?.Context == null)
                return false;
            if (coreObject.Context.EnvironmentType == EnvironmentType.Library)
                return true;
            ICoreObject libraryRoot = coreObject.Context.RootObjects["Library"];
            for (ICoreObject current = coreObject; current != null && libraryRoot != null; current = Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetParent(current))
            {
                if (current == libraryRoot)
                    return true;
            }
            return false;
        }

        /// <summary>The property adapter of the full name among the object's properties; null where it has none.</summary>
        public static IPropertyAdapter GetAdapter(this ICoreObject coreObject, string name)
        {
            return (coreObject?.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer)?[name];
        }

        /// <summary>The property adapter of the full name among the properties of the library object's core object.</summary>
        public static IPropertyAdapter GetAdapter(this ILogicObject logicObject, string name)
        {
            return logicObject?.CoreObject.GetAdapter(name);
        }
    }
}
