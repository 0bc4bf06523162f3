/*
 * Writes one table storage through a caller-supplied XmlWriter, unlike IVatExporter, which takes
 * many tables and a TextWriter.
 */
using System.Xml;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Xml
{
    internal interface IVatTableXmlExporter
    {
        void Export(IVarTableStorage sourceTable, XmlWriter destWriter);
    }
}
