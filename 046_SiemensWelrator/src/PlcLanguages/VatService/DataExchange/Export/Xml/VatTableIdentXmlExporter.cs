/*
 * Wraps the XML that the table's ident access object writes in an IdentManager element, after
 * checking that the table and the writer aren't null.
 */
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Xml
{
    class VatTableIdentXmlExporter : IVatTableXmlExporter
    {
        public void Export(IVarTableStorage sourceTable, XmlWriter writer)
        {
            if (sourceTable == null)
            {
                throw new System.ArgumentNullException("sourceTable");
            }
            if (writer == null)
            {
                throw new System.ArgumentNullException("writer");
            }

            writer.WriteStartElement("IdentManager");

            // The using block disposes the ident access object before the IdentManager element is
            // closed.
            using (var identAccess = sourceTable.CreateIdentAccess(false))
            {
                identAccess.GetXmlForIdentsOnline(writer);
            }
            
            writer.WriteEndElement();
        }
    }
}
