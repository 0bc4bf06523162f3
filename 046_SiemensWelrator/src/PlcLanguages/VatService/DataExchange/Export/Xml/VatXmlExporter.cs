/*
 * Writes a complete XML document for a set of tables: an AllVarTable root element in the given
 * namespace with an xsi namespace declaration, and one child per table from the injected table
 * exporter. An empty set gives a root element with no children.
 */
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Xml
{
    class VatXmlExporter : IVatExporter
    {
        IVatTableXmlExporter m_tableExporter;

        public VatXmlExporter(IVatTableXmlExporter tableExporter)
        {
            if (tableExporter == null)
            {
                throw new System.ArgumentNullException("tableExporter");
            }
            m_tableExporter = tableExporter;
        }

        public void Export(IEnumerable<IVarTableStorage> sourceTables, TextWriter destination)
        {
            if (sourceTables == null)
            {
                throw new System.ArgumentNullException("sourceTables");
            }
            if (destination == null)
            {
                throw new System.ArgumentNullException("destination");
            }

            // write the document
            using (var writer = XmlWriter.Create(destination))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("AllVarTable", "http://www.vendor.example/automation/2010/IECPL");
                writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance"); // will be written directly into AllVarTable element 

                foreach (var table in sourceTables)
                {
                    m_tableExporter.Export(table, writer);
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }
}
