// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support class LibraryDocumentHandlerBase, as the PLC languages name it:
// the base of handlers that create library types from documents.
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.CommonServices.Library.Support
{
    public abstract class LibraryDocumentHandlerBase
    {
        public abstract bool IsResponsible(DirectoryInfo directoryPath, string filename);

        public abstract TypeCreateTransferResult CreateTypeFromDocumentsWithMessages(IBrowsable targetFolder, DirectoryInfo directoryPath, string filename, IBrowsable targetEnvironment, NameObjectCollection additionalParameters);
    }
}
