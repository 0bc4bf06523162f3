using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Xml
{
    /// <summary>
    /// Builds one VarTable element from four injected part exporters. The element gets Type and
    /// Version attributes first, then the ident part, then VarTableData (IVarTableAttributeData
    /// with its attributes and the layout, then core attributes, then FreeIds), then the line
    /// items. This order follows from XmlWriter only accepting attributes before child content, so
    /// each WriteAttributeString call has to come before the part exporter that writes into the
    /// same element.
    /// </summary>
    class VatTableXmlExporter : IVatTableXmlExporter
    {
        /// <summary>
        /// All four part exporters are set once in the constructor, which rejects null, so Export
        /// can call them without checks.
        /// </summary>
        IVatTableXmlExporter m_vatTableIdentExporter;
        IVatTableXmlExporter m_vatTableCoreAttributesExporter;
        IVatTableXmlExporter m_vatTableVarItemsExporter;
        IVatTableXmlExporter m_vatTableLayoutExporter;

        public VatTableXmlExporter(IVatTableXmlExporter vatTableIdentExporter, IVatTableXmlExporter vatTableCoreAttributesExporter, IVatTableXmlExporter vatTableVarItemsExporter, IVatTableXmlExporter vatTableLayoutExporter)
        {
            if (vatTableIdentExporter == null)
            {
                throw new System.ArgumentNullException("vatTableIdentExporter");
            }
            if (vatTableCoreAttributesExporter == null)
            {
                throw new System.ArgumentNullException("vatTableCoreAttributesExporter");
            }
            if (vatTableVarItemsExporter == null)
            {
                throw new System.ArgumentNullException("vatTableVarItemsExporter");
            }
            if (vatTableLayoutExporter == null)
            {
                throw new System.ArgumentNullException("vatTableLayoutExporter");
            }

            m_vatTableIdentExporter = vatTableIdentExporter;
            m_vatTableCoreAttributesExporter = vatTableCoreAttributesExporter;
            m_vatTableVarItemsExporter = vatTableVarItemsExporter;
            m_vatTableLayoutExporter = vatTableLayoutExporter;
        }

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

            // write the VarTable element
            writer.WriteStartElement("VarTable");
            // Type and Version must be written before the ident exporter adds the first child.
            writer.WriteAttributeString("Type", this.GetTableType(sourceTable));
            writer.WriteAttributeString("Version", this.GetTableVersion());

            // ident manager part
            m_vatTableIdentExporter.Export(sourceTable, writer);

            // vartable data part
            this.WriteVarTableData(sourceTable, writer);
            
            // varline data part
            m_vatTableVarItemsExporter.Export(sourceTable, writer);

            // finish the VarTable element
            writer.WriteEndElement();
        }

        /// <summary>
        /// The core attributes exporter runs inside VarTableData, so its ICoreAttributes element,
        /// when written, appears between IVarTableAttributeData and FreeIds.
        /// </summary>
        private void WriteVarTableData(IVarTableStorage sourceTable, XmlWriter writer)
        {
            writer.WriteStartElement("VarTableData");

            this.WriteIVarTableAttributeData(sourceTable, writer);

            // now write the VarTableCore attributes (comment, name, author, dates)
            m_vatTableCoreAttributesExporter.Export(sourceTable, writer);

            this.WriteFreeIds(sourceTable.FreeIds, writer);


            writer.WriteEndElement();
        }

        /// <summary>
        /// The three attributes are written before the layout exporter runs, because anything the
        /// layout writes into this element ends attribute writing for it.
        /// </summary>
        private void WriteIVarTableAttributeData(IVarTableStorage sourceTable, XmlWriter writer)
        {
            writer.WriteStartElement("IVarTableAttributeData");
            this.WriteAttributeString(writer, "WebServerProperties", sourceTable.WebServerProperties);
            this.WriteAttributeString(writer, "PositionCurrentId", sourceTable.PositionCurrentId);
            writer.WriteAttributeString("MonOptLevel", sourceTable.MonitorOptimizeLevel.ToString());

            m_vatTableLayoutExporter.Export(sourceTable, writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// A null sequence still produces an empty FreeIds element; each id becomes an Id child in
        /// invariant culture, for example 7 becomes &lt;Id&gt;7&lt;/Id&gt;.
        /// </summary>
        private void WriteFreeIds(IEnumerable<int> freeIds, XmlWriter writer)
        {
            writer.WriteStartElement("FreeIds");
            if (freeIds != null)
            {
                foreach (var freeId in freeIds)
                {
                    writer.WriteElementString("Id", freeId.ToString(CultureInfo.InvariantCulture));
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Uses IConvertible with the invariant culture, so the attribute text doesn't depend on
        /// the thread's culture.
        /// </summary>
        private void WriteAttributeString<T>(XmlWriter writer, string attributeName, T value) where T : struct, IConvertible
        {
            writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
        }

        private string GetTableVersion()
        {
            return StorageVersion.Current.ToString();
        }

        private string GetTableType(IVarTableStorage table)
        {
            return table.IsForceTable == true ? VatStringDefs.Tables.Force : VatStringDefs.Tables.Watch;
        }
    }
}
