/*
 * Exports core objects to a file and imports files into a folder, reporting to a feedback object
 * that has an error call and a success call. TryImport returns a bool and hands out the created
 * tables through an out parameter.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange
{
    internal interface IVatDataExchangeFeedback
    {
        void LogError(string message);
        void LogSuccess();
    }

    internal interface IVatDataExchangeService
    {
        void Export(IEnumerable<ICoreObject> objectsToExport, string destFile, IVatDataExchangeFeedback feedbackContext);

        bool TryImport(ICoreObject destFolder, string[] sourceFiles, bool silentMode, IVatDataExchangeFeedback feedbackContext, out IEnumerable<ICoreObject> importedTables);
    }
}
