// Stand-in for the host framework's object frame: an object's cluster (the objects stored and loaded together). The
// context holds all its objects in memory, so each object is a cluster of its own and nothing is left to load.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectClusterExtensions
    {
        /// <summary>The object that owns the object's cluster: the object itself.</summary>
        public static ICoreObject GetClusterOwner(this ICoreObject coreObject)
        {
            return coreObject;
        }

        /// <summary>The objects of the object's cluster: the object alone.</summary>
        public static ICoreObjectCollection GetClusterObjects(this ICoreObject coreObject, ILoadParams loadParams)
        {
            return new CoreObjectCollection(new[] { coreObject });
        }

        /// <summary>As LoadCluster, with the objects of the types given loaded along.</summary>
        public static ICoreCluster LoadExtendedCluster(this ICoreObject coreObject, ILoadParams loadParams, IObjectTypeInfo[] extendedObjectTypes)
        {
            return coreObject.LoadCluster(loadParams);
        }
    }
}
