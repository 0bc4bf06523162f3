/*
 * Checks whether a format is listed for the object's block language. A new
 * LibraryExportFormatProvider is created on every call.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    internal class ExportFormatValidator : IExportFormatValidator
    {
        public bool IsValidExportFormat(ICoreObject visiblePart, string exportFormat)
        {
            var exportFormatProvider = new LibraryExportFormatProvider();
            var supportedExportFormats = exportFormatProvider.GetSupportedFormatsBasedOnBlockLanguage(visiblePart);
            return supportedExportFormats.Contains(exportFormat);
        }

    }
}
