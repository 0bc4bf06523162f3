using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library.Support;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// Imports one document into a target environment for the library's "create type/version from document"
    /// handlers, with the importers and validators its document handler factory creates.
    /// </summary>
    public interface IDocumentImportSupportProvider
    {
        IDocumentHandlerFactory DocumentHandlerFactory { get; }

        (IList<IBrowsable> importedBrowsables, LibraryTypeInfo libraryTypeInfo, BaseTransferResult transferResult)
            GetImportedObjects(DirectoryInfo directoryPath, string filename, IBrowsable targetEnvironment,
                NameObjectCollection additionalParameters, ICreateFromDocumentsValidatorProvider createFromDocumentsValidatorProvider);
    }
}
