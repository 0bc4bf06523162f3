/*
 * Chooses an exporter or an importer by file extension; the importer is also bound to a
 * destination folder and a silent-mode flag.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange
{
    internal interface IVatDataExchangerFactory
    {
        IVatExporter CreateExporter(string destFileExtension);

        IVatImporter CreateImporter(ICoreObject destFolder, string sourceFileExtension, bool silentMode);
    }
}
