/*
 * Reads one table from a DelimiterReader and returns it as storage.
 */
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Delimited
{
    internal interface IVatTableDelimitedTextImporter
    {
        IVarTableStorage Import(DelimiterReader textReader);
    }
}
