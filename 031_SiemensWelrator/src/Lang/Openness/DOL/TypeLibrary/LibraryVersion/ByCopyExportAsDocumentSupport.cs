using System.Collections.Generic;
using System.IO;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// Export of the versions of a by-copy library type as documents (base of
    /// <see cref="ByCopyExportAsDocumentSupportHandler"/>): which formats the type supports, and the export of one
    /// version in one of them. Stands here beside <see cref="ExportTransferResult"/>, which it returns.
    /// </summary>
    internal abstract class ByCopyExportAsDocumentSupport : IExportAsDocumentSupport
    {
        /// <summary>The document formats the versions of the type can be exported as.</summary>
        public abstract IList<string> GetSupportedExportFormats();

        /// <summary>Exports <paramref name="versionObject"/> as a document of <paramref name="documentFormat"/> to the directory.</summary>
        public abstract ExportTransferResult ExportAsDocumentsWithExtendedInfo(IVersionObject versionObject, DirectoryInfo directoryInfo, string fileName, string documentFormat);
    }
}
