using System;

using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Xml exporter for structured data types imported from SDTs.
    /// </summary>
    internal class OpcXmlExporterDataSDT : AbstractOpcXmlExporterDataStructuredBase
    {
        /// <summary>
        /// Constructor of OpcXmlExporterDataSDT.
        /// </summary>
        /// <param name="si">Structure item which for which the OpcXmlExporterDataSDT is created.</param>
        /// <param name="name">Name of the structure item.</param>
        /// <param name="parentName">Name of the parent of structure item.</param>
        /// <param name="exportContext"/>
        public OpcXmlExporterDataSDT(IStructureItem si, string name, string parentName, ExportContext exportContext)
                : base(si, name, parentName, exportContext)
        {
        }

        /// <summary>
        /// Method to export IStructurItem that represents an SDT type to OPC node.
        /// </summary>
        /// <param name="xmlWriter">Xml writer.</param>
        /// <param name="context">Export context to distinguish the XML to be written.</param>

        public override void Export(System.Xml.XmlWriter xmlWriter, ExportContext context)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // A null writer is rejected here before the base class repeats the same check.
            base.Export(xmlWriter, context);
        }
    }
}
