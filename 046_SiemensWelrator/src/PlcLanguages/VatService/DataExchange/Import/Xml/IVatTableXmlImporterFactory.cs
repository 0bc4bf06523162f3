/*
 * Creates an XML importer for a table type and version.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml
{
    internal interface IVatTableXmlImporterFactory
    {
        IVatTableXmlImporter CreateXmlImporter(string tableType, string version);
    }
}
