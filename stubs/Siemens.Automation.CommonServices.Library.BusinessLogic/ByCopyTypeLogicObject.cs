// Stands in for the host framework's Siemens.Automation.CommonServices.Library.BusinessLogic class ByCopyTypeLogicObject, as the PLC languages name it:
// the logic of a by-copy library type on its core object (its versions are the objects created under it); whether its
// versions are accessed symbolically is the derived logic's.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Automation.CommonServices.Library.BusinessLogic
{
    public abstract class ByCopyTypeLogicObject : IByCopyTypeObject
    {
        protected ByCopyTypeLogicObject(ICoreObject coreObject)
        {
            CoreObject = coreObject;
        }

        /// <summary>The core object of the type.</summary>
        public ICoreObject CoreObject { get; }

        protected abstract bool IsSymbolicAccess();

        /// <summary>The versions: the version logic of the objects created under the type.</summary>
        public IList<IVersionObject> GetVersions()
        {
            return CoreObject.GetLinkedObjects(Siemens.Automation.ObjectFrame.CoreObject.Parent, GetLinkedObjectsFlags.GetReferencingObjects)
                .Select(child => child.GetLogicObject<IVersionObject>()).Where(version => version != null).ToList();
        }

        public IVersionObject GetMaxVersion()
        {
            return GetVersions().OrderByDescending(version => version.GetVersionNumber()).FirstOrDefault();
        }

        public bool TryGetDefaultVersion(out IVersionObject version)
        {
            version = CoreObject.GetLinkedObject(CoreLibraryType.DefaultVersion)?.GetLogicObject<IVersionObject>();
            return version != null;
        }

        public bool TryGetMaxVersionNotInWork(ref IVersionObject version)
        {
            IVersionObject max = GetVersions().Where(candidate => !candidate.IsInWork()).OrderByDescending(candidate => candidate.GetVersionNumber()).FirstOrDefault();
            if (max == null)
                return false;
            version = max;
            return true;
        }

        /// <summary>The type's guid, from its type attributes.</summary>
        public System.Guid Guid => CoreObject.GetAttributeSet<ITypeInfo>().TypeGuid;

        /// <summary>The namespace the type's name stands in: its expando attribute, empty when it has none.</summary>
        public string Namespace => (CoreObject.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet)?.GetAttribute("Namespace") as string ?? string.Empty;
    }
}
