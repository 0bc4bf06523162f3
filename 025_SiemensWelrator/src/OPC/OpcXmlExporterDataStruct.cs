/*
 * Exports a struct instance through the structured base. In the four data contexts it also creates
 * a type exporter in the TypeExportStruct context and runs it right after the instance, so the
 * struct's type nodes are written along with the data. In type export contexts only the instance
 * part runs, and any other context throws.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.OV.Primitives.Account;
using System;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    internal class OpcXmlExporterDataStruct : AbstractOpcXmlExporterDataStructuredBase
    {
        /// <summary>
        /// Set only in the data contexts; otherwise it stays null, and Export skips the type part.
        /// </summary>
        private OpcXmlExporterTypeStruct m_TypeExporter;
        public OpcXmlExporterDataStruct(IStructureItem si, string name, string parentName, ExportContext exportContext) : base(si, name, parentName, exportContext)
        {
            switch (exportContext)
            {
                case ExportContext.Data:
                case ExportContext.DataUDT:
                case ExportContext.DataSDT:
                case ExportContext.DataFB:
                    m_TypeExporter = new OpcXmlExporterTypeStruct(si, ExportContext.TypeExportStruct);
                    break;
                case ExportContext.TypeExportStruct:
                case ExportContext.TypeExportUDT:
                case ExportContext.TypeExportFB:
                case ExportContext.TypeExportSDT:
                    break;
                default:
                    // The message names the element, its struct type name and the unsupported
                    // context.
                    throw new NotImplementedException("While exporting element \"" + name + "\"(datatype :" + si.GetDataType().Struct.Name.GetQuotedString() + "): Wrong export context:" + exportContext.ToString());
            }
        }
        public override void Export(XmlWriter xmlWriter, ExportContext context)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            base.Export(xmlWriter, context);

            // The type exporter runs after the instance and receives the caller's context, not
            // TypeExportStruct.
            if (m_TypeExporter != null)
            {
                m_TypeExporter.Export(xmlWriter, context);
            }
        }
    }
}
