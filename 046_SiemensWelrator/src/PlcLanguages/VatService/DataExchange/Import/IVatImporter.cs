/*
 * Reads a text reader and returns the table storages found in it as an enumerable, which may hold
 * several of them.
 */
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import
{
    internal interface IVatImporter
    {
        IEnumerable<IVarTableStorage> Import(TextReader textReader);
    }
}
