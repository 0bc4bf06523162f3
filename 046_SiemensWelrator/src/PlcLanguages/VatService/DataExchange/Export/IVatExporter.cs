/*
 * Writes any number of table storages to a single text writer, which the caller supplies.
 */
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export
{
    internal interface IVatExporter
    {
        void Export(IEnumerable<IVarTableStorage> sourceTables, TextWriter destination);
    }
}
