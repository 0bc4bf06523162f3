// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support class ByCopyCreateVersionFromDocumentSupport, as the PLC languages name it:
// the base of handlers that create a version of a by-copy type from a document.
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.CommonServices.Library.Support
{
    public abstract class ByCopyCreateVersionFromDocumentSupport : ICreateVersionFromDocumentSupport
    {
        protected ByCopyCreateVersionFromDocumentSupport(ITypeObject typeObject)
        {
            TypeObject = typeObject;
        }

        protected ITypeObject TypeObject { get; }

        public abstract IInstanceObject GetCurrentInstance(DirectoryInfo directoryPath, string filename, IBrowsable targetEnvironment);

        public abstract CreateVersionDetails CreateNewInstance(DirectoryInfo directoryPath, string filename, IBrowsable targetEnvironment, NameObjectCollection additionalParams, VersionCreateTransferResult transferResult);
    }
}
