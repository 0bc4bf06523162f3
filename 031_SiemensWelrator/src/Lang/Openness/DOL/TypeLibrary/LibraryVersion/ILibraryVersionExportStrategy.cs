using System.IO;
using Siemens.Automation.CommonServices.Library;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// Exports a library type version as a document of one format.
    /// </summary>
    public interface ILibraryVersionExportStrategy
    {
        ExportTransferResult Export(DirectoryInfo directoryInfo, string fileNameWithoutExtension, string exportFormat, IVersionObject versionObject);
    }
}
