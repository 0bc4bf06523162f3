// Stands in for the host framework's library service: the extensions of its logic objects (versions, instances) that
// the PLC languages call, read from the links of their core objects.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Automation.CommonServices.Library
{
    public static class LogicObjectExtensions
    {
        /// <summary>Whether the object's library state is "in work" (not yet released).</summary>
        public static bool IsInWork(this ILogicObject logicObject)
        {
            return logicObject.CoreObject.GetAttributeSet<ICoreLibObjectAttributes>()?.State == CoreLibObjectState.InWork;
        }

        /// <summary>The browsable of the logic object: its core object.</summary>
        public static IBrowsable GetBrowsable(this ILogicObject logicObject) => logicObject?.CoreObject;

        /// <summary>Whether the object stands in a global library (not in a project or its library).</summary>
        public static bool IsInGlobalLibrary(this ILogicObject logicObject)
        {
            return logicObject.CoreObject.Context?.EnvironmentType == EnvironmentType.Library;
        }

        /// <summary>The version the instance was made from (its IsInstanceOf link); false when it has none.</summary>
        public static bool TryGetVersion(this IInstanceObject instance, out IVersionObject version)
        {
            version = instance.CoreObject.GetLinkedObject(Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf)?.GetLogicObject<IVersionObject>();
            return version != null;
        }

        /// <summary>Whether the instance is linked to a version.</summary>
        public static bool HasVersion(this IInstanceObject instance) => instance.TryGetVersion(out _);

        /// <summary>The version the instance was made from; an instance linked to none is an error.</summary>
        public static IVersionObject GetVersion(this IInstanceObject instance)
        {
            if (!instance.TryGetVersion(out IVersionObject version))
                throw new InvalidOperationException("The instance is linked to no library type version.");
            return version;
        }

        /// <summary>The instances made from the version.</summary>
        public static IEnumerable<IInstanceObject> GetInstancesInProject(this IVersionObject version)
        {
            return LogicObjectsLinkingTo<IInstanceObject>(version.CoreObject, Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf);
        }

        /// <summary>The instances of the version that stand below the container (a device, a folder).</summary>
        public static IEnumerable<IInstanceObject> GetInstancesInside(this IVersionObject version, IBrowsable container)
        {
            return version.GetInstancesInside(container as ICoreObject);
        }

        /// <summary>The instances of the version that stand below the container's core object.</summary>
        public static IEnumerable<IInstanceObject> GetInstancesInside(this IVersionObject version, ICoreObject container)
        {
            return version.GetInstancesInProject().Where(instance => IsBelow(instance.CoreObject, container)).ToList();
        }

        /// <summary>The versions that depend on the version.</summary>
        public static IEnumerable<IVersionObject> GetDependents(this IVersionObject version)
        {
            return LogicObjectsLinkingTo<IVersionObject>(version.CoreObject, CoreLibraryType.DependsOn);
        }

        /// <summary>The versions of copy types the version depends on.</summary>
        public static IList<IByCopyVersionObject> GetVersionsWhichThisVersionDependsOn(this IByCopyVersionObject version)
        {
            return version.GetDependencies().OfType<IByCopyVersionObject>().ToList();
        }

        /// <summary>The versions of copy types that depend on the version.</summary>
        public static IList<IByCopyVersionObject> GetVersionsWhichDependOnThisVersion(this IByCopyVersionObject version)
        {
            return version.GetDependents().OfType<IByCopyVersionObject>().ToList();
        }

        /// <summary>The number of the version, from its version attributes.</summary>
        public static LibraryVersion GetVersionNumber(this IVersionObject version)
        {
            VersionData number = version.CoreObject.GetAttributeSet<IVersionInfo>().Version;
            return new LibraryVersion(number.Major, number.Minor, number.Build);
        }

        /// <summary>Orders the version against another by their numbers: above zero where this one is the newer.</summary>
        public static int Compare(this IVersionObject version, IVersionObject other)
        {
            return version.GetVersionNumber().CompareTo(other.GetVersionNumber());
        }

        /// <summary>The version this one was made from; false when it is the first.</summary>
        public static bool TryGetPrevious(this IVersionObject version, out IVersionObject previous)
        {
            previous = version.CoreObject.GetLinkedObject(ByCopyVersionObject.Previous)?.GetLogicObject<IVersionObject>();
            return previous != null;
        }

        public static bool HasPrevious(this IVersionObject version) => version.TryGetPrevious(out _);

        /// <summary>The version this one was made from; null for the first.</summary>
        public static IVersionObject GetPrevious(this IVersionObject version)
        {
            version.TryGetPrevious(out IVersionObject previous);
            return previous;
        }

        /// <summary>Makes the version the one its type instantiates by default.</summary>
        public static void SetAsDefaultVersion(this IVersionObject version)
        {
            ICoreObject type = version.GetTypeObject().CoreObject;
            type.RemoveLinks(CoreLibraryType.DefaultVersion);
            type.AddLink(CoreLibraryType.DefaultVersion, version.CoreObject);
        }

        /// <summary>The type's version of the guid; false when it has none.</summary>
        public static bool TryGetVersionByGuid(this ITypeObject type, Guid versionGuid, out IVersionObject version)
        {
            version = type.GetVersions().FirstOrDefault(candidate => candidate.Guid == versionGuid);
            return version != null;
        }

        /// <summary>Whether one of the type's versions is released.</summary>
        public static bool HasReleasedVersion(this ITypeObject type) => type.GetVersions().Any(version => !version.IsInWork());

        /// <summary>Whether the type is write protected (its core attributes' protection).</summary>
        public static bool IsWriteProtected(this ITypeObject type)
        {
            return type.CoreObject.GetAttributeSet<ICoreAttributes>()?.Protection == ProtectionMode.WriteProtected;
        }

        /// <summary>Write protects the type; false where its core object is read only.</summary>
        public static bool TryMakeWriteProtected(this ITypeObject type)
        {
            ICoreAttributes attributes = type.CoreObject.GetAttributeSet<ICoreAttributes>();
            if (attributes == null || type.CoreObject.IsReadOnly)
                return false;
            attributes.Protection = ProtectionMode.WriteProtected;
            return true;
        }

        private static IEnumerable<T> LogicObjectsLinkingTo<T>(ICoreObject target, Siemens.Automation.ObjectFrame.Meta.RelationId relation) where T : class
        {
            return target.GetLinkedObjects(relation, GetLinkedObjectsFlags.GetReferencingObjects)
                .Select(source => source.GetLogicObject<T>()).Where(logicObject => logicObject != null).ToList();
        }

        private static bool IsBelow(ICoreObject coreObject, ICoreObject container)
        {
            for (ICoreObject current = coreObject; current != null; current = current.GetParent())
            {
                if (current == container)
                    return true;
            }
            return false;
        }
    }
}
