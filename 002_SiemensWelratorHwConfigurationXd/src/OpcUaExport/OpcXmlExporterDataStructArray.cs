using System;

using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Xml exporter for array of structured/non-elementary data types.
    /// </summary>
    internal class OpcXmlExporterDataStructArray : AbstractOpcXmlExporterDataStructuredBase
    {
        /// <summary>
        /// Constructor of OpcXmlExporterDataStructArray.
        /// </summary>
        /// <param name="si">Structure item which for which the OpcXmlExporterDataStruct is created.</param>
        /// <param name="name">Name of the structure item.</param>
        /// <param name="parentName">Name of the parent of structure item.</param>
        /// <param name="exportContext"/>
        public OpcXmlExporterDataStructArray(IStructureItem si, string name, string parentName, ExportContext exportContext)
                   : base(si, name, parentName, exportContext)
        {
        }

        /// <summary>
        /// Method to export IStructurItem that represents an array of structured/non-elementary data type to OPC node.
        /// </summary>
        /// <param name="xmlWriter">Xml writer.</param>
        /// <param name="context">Export context to distinguish the XML to be written.</param>
        public override void Export(System.Xml.XmlWriter xmlWriter, ExportContext context)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // Clearing the node keeps an object node for the array from being written, so only the
            // element exporters produce output.
            this.OpcUaNode = null;

            this.TraverseAndCreateOpcXmlExporterForChildren(xmlWriter);
        }
    }
}
