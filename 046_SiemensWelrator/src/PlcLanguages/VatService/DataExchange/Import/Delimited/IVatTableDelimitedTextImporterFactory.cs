/*
 * Creates a delimited-text importer for a given table type, version and table name.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Delimited
{
    internal interface IVatTableDelimitedTextImporterFactory
    {
        IVatTableDelimitedTextImporter CreateDelimitedTextImporter(string tableType, string version, string tableName);
    }
}
