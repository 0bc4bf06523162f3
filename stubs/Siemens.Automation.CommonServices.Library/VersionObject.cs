// Stand-in for the host framework: Siemens.Automation.CommonServices.Library class VersionObject, one version of a
// library type (its type, its number and its core object).
using Siemens.Automation.ObjectFrame;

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
    }
}
