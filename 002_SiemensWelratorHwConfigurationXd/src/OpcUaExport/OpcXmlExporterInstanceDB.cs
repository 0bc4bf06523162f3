/*
 * Builds the same kind of object node as the global DB exporter for an instance data block, with
 * the PLC node as parent, an Organizes reference to that parent and a HasTypeDefinition reference
 * to FolderType; unlike the global DB exporter it registers the node in OpcUAKnownNodes only after
 * storing it as this exporter's node.
 */
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Represents a concrete instance data group in the resulting opc xml file.
    /// </summary>
    internal class OpcXmlExporterInstanceDB : AbstractOpcXmlExporterBase
    {
        public OpcXmlExporterInstanceDB(IStructureItem si, string name, string baseDataTypeName, ExportContext context)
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

            opcObjectNode.References.Add(new OpcUAReferenceNode(
                opcObjectNode.ParentNode.NodeIdLocal,
                OpcConstants.UAStandard.References.Organizes.ToString(), false));

            opcObjectNode.References.Add(new OpcUAReferenceNode(
                OpcConstants.UAStandard.Nodes.FolderType,
                OpcConstants.UAStandard.References.HasTypeDefinition, true));

            this.OpcUaNode = opcObjectNode;
            // Registration comes last, after both references are in place.
            OpcUAKnownNodes.AddUserNode(this.OpcUaNode);
        }
    }
}
