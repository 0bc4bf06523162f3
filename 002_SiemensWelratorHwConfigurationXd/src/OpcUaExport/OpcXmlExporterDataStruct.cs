/*
 * Exports a struct item as an object node and, depending on the context, pairs it with a type
 * exporter that defines its structured type. Export first writes the data side through the base
 * class and then the type, when a type exporter exists. Data-only contexts and TypeExportImmediate
 * create no type exporter. Any context not listed throws NotImplementedException.
 */
using System;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Xml exporter for structured data types other than UDT and FB.
    /// </summary>
    internal class OpcXmlExporterDataStruct : AbstractOpcXmlExporterDataStructuredBase
    {
        /// <summary>
        /// Stays null in contexts where the type is not exported alongside the data.
        /// </summary>
        private OpcXmlExporterTypeStruct m_TypeExporter;

        /// <summary>
        /// Constructor of OpcXmlExporterDataStruct.
        /// </summary>
        /// <param name="si"></param>
        /// <param name="name"></param>
        /// <param name="parentName"></param>
        /// <param name="exportContext"/>
        public OpcXmlExporterDataStruct(IStructureItem si, string name, string parentName, ExportContext exportContext)
                       : base(si, name, parentName, exportContext)
        {
            string structTypeName = si.GetDataTypeNameForStructureType();
            // Decides, for each export context, whether and how the item's type is exported.
            switch (exportContext)
            {
                case ExportContext.Data:
                    // In plain data export, the type is defined immediately next to the data.
                    m_TypeExporter = new OpcXmlExporterTypeStruct(si, structTypeName, ExportContext.TypeExportImmediate);
                    break;
                case ExportContext.TypeExportUDT:
                case ExportContext.TypeExportFB:
                case ExportContext.TypeExportSDT:
                    // Array items switch the type export to TypeExportArrayElement; other items
                    // keep the incoming type context.
                    m_TypeExporter = new OpcXmlExporterTypeStruct(si, structTypeName, si.DataType.IsArray ? ExportContext.TypeExportArrayElement : exportContext);
                    break;
                case ExportContext.DataUDT:
                case ExportContext.DataSDT:
                case ExportContext.DataFB:
                // Type export comes from elsewhere in these contexts, so no type exporter is
                // created.
                case ExportContext.TypeExportImmediate:
                    break;
                default:
                    // The message names the element, its struct type and the unexpected context.
                    throw new NotImplementedException("While exporting element \"" + name + 
                        "\"(datatype :" + si.GetDataType().Struct.Name + "): Wrong export context:" + exportContext.ToString());
            }
        }

        /// <summary>
        /// Method to export IStructurItem to OPC node.
        /// </summary>
        /// <param name="xmlWriter">Xml writer.</param>
        /// <param name="context">Export context to distinguish the XML to be written.</param>
        public override void Export(System.Xml.XmlWriter xmlWriter, ExportContext context)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // The data node and its children are written before the type definition.
            base.Export(xmlWriter, context);

            if (this.m_TypeExporter != null)
            {
                this.m_TypeExporter.Export(xmlWriter, context);
            }
        }
    }
}
