// Stands in for the host framework's library service: an instance's version, a version's predecessor and its instances
// below an object, read from the links the library keeps on their core objects (an instance to the version it was
// made from, a version to the one before it) and from the logic objects of those core objects.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library
{
    public static class InstanceObjectExtensions
    {
        /// <summary>The version the instance was made from; null for an instance cut from its type.</summary>
        public static IVersionObject GetVersion(this IInstanceObject instance)
        {
            return instance.CoreObject?.GetLinkedObject(CoreObject.IsInstanceOf)?.GetLogicObject<IVersionObject>();
        }

        public static bool HasVersion(this IInstanceObject instance) => instance.GetVersion() != null;

        public static bool TryGetVersion(this IInstanceObject instance, out IVersionObject version)
        {
            version = instance.GetVersion();
            return version != null;
        }

        /// <summary>The version this one was made after; null for a first version.</summary>
        public static IVersionObject GetPrevious(this IVersionObject version)
        {
            return version.CoreObject?.GetLinkedObject(CoreObject.IsDerivedFrom)?.GetLogicObject<IVersionObject>();
        }

        public static bool HasPrevious(this IVersionObject version) => version.GetPrevious() != null;

        /// <summary>The instances of the version among the objects below the target (a device, a folder).</summary>
        public static IEnumerable<IInstanceObject> GetInstancesInside(this IVersionObject version, IBrowsable target)
        {
            ICoreObject root = target as ICoreObject ?? (target as System.IServiceProvider)?.GetService(typeof(ICoreObject)) as ICoreObject;
            var instances = new List<IInstanceObject>();
            var below = new Stack<ICoreObject>(root == null ? Enumerable.Empty<ICoreObject>() : new[] { root });
            while (below.Count > 0)
            {
                ICoreObject coreObject = below.Pop();
                if (version.CoreObject != null && ReferenceEquals(coreObject.GetLinkedObject(CoreObject.IsInstanceOf), version.CoreObject)
                    && coreObject.GetLogicObject<IInstanceObject>() is IInstanceObject instance)
                {
                    instances.Add(instance);
                }
                foreach (ICoreObject child in coreObject.GetLinkedObjects(CoreObject.Children))
                {
                    below.Push(child);
                }
            }
            return instances;
        }
    }
}
