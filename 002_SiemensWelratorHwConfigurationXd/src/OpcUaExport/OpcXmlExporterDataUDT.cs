using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Xml exporter for structured data types imported from UDTs.
    /// </summary>
    internal class OpcXmlExporterDataUDT : AbstractOpcXmlExporterDataStructuredBase
    {
        /// <summary>
        /// Constructor of OpcXmlExporterDataUDT.
        /// </summary>
        /// <param name="si">Structure item which for which the OpcXmlExporterDataUDT is created.</param>
        /// <param name="name">Name of the structure item.</param>
        /// <param name="parentName">Name of the parent of structure item.</param>
        /// <param name="exportContext"/>
        public OpcXmlExporterDataUDT(IStructureItem si, string name, string parentName, ExportContext exportContext)
                : base(si, name, parentName, exportContext)
        {
        }

        /// <summary>
        /// Method to export IStructurItem that represents a UDT type to OPC node.
        /// </summary>
        /// <param name="xmlWriter">Xml writer.</param>
        /// <param name="context">Export context to distinguish the XML to be written.</param>

        public override void Export(System.Xml.XmlWriter xmlWriter, ExportContext context)
        {
            // Adds nothing to the base behaviour. Unlike its siblings, a null writer is rejected
            // only by the base class.
            base.Export(xmlWriter, context);
        }
    }
}
