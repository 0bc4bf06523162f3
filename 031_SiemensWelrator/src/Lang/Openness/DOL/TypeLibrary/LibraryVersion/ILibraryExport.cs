/*
 * Declares the export calls for library types: the formats a type object supports, whether a
 * format is valid for a version, whether any export file already exists under a name in a
 * directory, and the exporter for a format.
 */
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// The library export, as its users call it.
    /// </summary>
    public interface ILibraryExport
    {
        IList<string> GetSupportedExportFormats(ITypeObject typeObject);

        bool IsValidExportFormat(IVersionObject versionObject, string exportFormat);

        bool AnyExportFileExists(DirectoryInfo directoryInfo, string fileName);

        /// <summary>
        /// Gives the export strategy for one format, whose Export writes the version as a document.
        /// </summary>
        ILibraryVersionExportStrategy GetExporter(string exportFormat);
    }
}
