/*
 * Creates the OPC UA object node for a global data block under the PLC node, registers it in
 * OpcUAKnownNodes, links it to its parent with an Organizes reference, types it with a
 * HasTypeDefinition reference to FolderType, and keeps it as this exporter's node.
 */
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Represents a global data block in the resulting opc xml file.
    /// </summary>
    internal class OpcXmlExporterGlobalDB : AbstractOpcXmlExporterBase
    {
        /// <summary>
        /// The base receives the PLC node name as parent, so every global DB hangs directly below
        /// the PLC whatever the item's parent in the structure tree.
        /// </summary>
        public OpcXmlExporterGlobalDB(IStructureItem si, string name, ExportContext context)
            : base(si, OpcUAKnownNodes.PlcName, context)
        {
            string nameSpaceIndex = 3u.ToString();
            OpcUAObjectNode opcObjectNode = new OpcUAObjectNode(
                name,
                si.GetName(),
                nameSpaceIndex,                                        // default namespace index
                0,
                this.ParentName,
                si.GetDescription(),
                false);

            OpcUAKnownNodes.AddUserNode(opcObjectNode);

            opcObjectNode.References.Add(new OpcUAReferenceNode(
                opcObjectNode.ParentNode.NodeIdLocal,
                OpcConstants.UAStandard.References.Organizes.ToString(), false));

            opcObjectNode.References.Add(new OpcUAReferenceNode(
                OpcConstants.UAStandard.Nodes.FolderType,
                OpcConstants.UAStandard.References.HasTypeDefinition, true));

            this.OpcUaNode = opcObjectNode;
        }
    }
}
