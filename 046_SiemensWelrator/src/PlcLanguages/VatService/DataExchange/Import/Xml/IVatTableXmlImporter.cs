/*
 * Reads one table from an XmlReader and returns it as storage.
 */
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml
{
    internal interface IVatTableXmlImporter
    {
		IVarTableStorage Import(XmlReader tableXmlReader);
    }
}
