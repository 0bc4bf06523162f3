// Stand-in for the host framework: Siemens.Automation.CommonServices.Library class VersionObject, one version of a
// library type (its type, its number and its core object).
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Automation.CommonServices.Library
{
    public class VersionObject : IVersionObject
    {
        public VersionObject(ITypeObject typeObject, LibraryVersion versionNumber, ICoreObject coreObject)
        {
            TypeObject = typeObject;
            VersionNumber = versionNumber;
            CoreObject = coreObject;
        }

        public ITypeObject TypeObject { get; }

        public LibraryVersion VersionNumber { get; }

        public ICoreObject CoreObject { get; }

        public ITypeObject GetTypeObject() => TypeObject;

        /// <summary>The versions this one depends on (as they were added).</summary>
        public System.Collections.Generic.IList<IVersionObject> Dependencies { get; } = new System.Collections.Generic.List<IVersionObject>();

        public System.Collections.Generic.IEnumerable<IVersionObject> GetDependencies() => Dependencies;

        public DependencyIdentifierCollection DependencyIdentifiers { get; } = new DependencyIdentifierCollection();

        public System.Guid Guid { get; set; }

        /// <summary>A plain version has no instantiation logic (the copy types' version logic has).</summary>
        public bool CanInstantiate(Siemens.Automation.Basics.Browsing.IBrowsable target) => false;

        public IInstanceObject Instantiate(Siemens.Automation.Basics.Browsing.IBrowsable target)
        {
            throw new InstantiationException("The version has no instantiation logic.");
        }

        /// <summary>Marks the version released.</summary>
        public void Release()
        {
            CoreObject.GetAttributeSet<ICoreLibObjectAttributes>().State = CoreLibObjectState.Released;
        }

        /// <summary>Deletes the version's core object.</summary>
        public void Discard()
        {
            CoreObject.Delete();
        }

        public bool IsDefaultVersion() => TypeObject != null && TypeObject.TryGetDefaultVersion(out IVersionObject defaultVersion) && ReferenceEquals(defaultVersion, this);
    }
}
