/*
 * Checks the table, its Layout and the writer, then lets the table's Layout object write its XML
 * into the writer.
 */
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Xml
{
    class VatTableLayoutXmlExporter : IVatTableXmlExporter
    {
        public void Export(IVarTableStorage sourceTable, XmlWriter destWriter)
        {
            if (sourceTable == null)
            {
                throw new System.ArgumentNullException("sourceTable");
            }
            if (sourceTable.Layout == null)
            {
                throw new System.ArgumentException("Layout can't be null", "sourceTable");
            }
            if (destWriter == null)
            {
                throw new System.ArgumentNullException("destWriter");
            }
            // No wrapper element is written here, so the layout output becomes part of whatever
            // element the caller has open.
            sourceTable.Layout.WriteVarTableLayoutToXML(destWriter);
        }
    }
}
