/*
 * Exports a multi-instance FB variable as an OPC UA object node and, for a non-array item, makes
 * sure an object-type node for its FB type exists in OpcUAKnownNodes, created once and subtyped
 * from the block base type. Array elements get their array browse name and an Organizes reference
 * to the parent; arrays are typed as BaseObjectType and return all their children for export.
 * Whether children are traversed or only the node is written depends on the export context.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Represents a multi instance data structure in the resulting opc xml file.
    /// </summary>
    internal class OpcXmlExporterMultiFB : AbstractOpcXmlExporterBase
    {
        public OpcXmlExporterMultiFB(IStructureItem si, string name, 
            string baseDataTypeName, string parentNodeIdLocal, ExportContext context)
            : base(si, parentNodeIdLocal, context)
        {
            // create name of variable
            string nameSpaceIndex = 3u.ToString();
            string actualName = si.GetName();

            // Name of type definition
            string dataTypeName = baseDataTypeName.WithObjectTypePrefix();

            // Check if base type is already created, if not create it
            AbstractOpcUANode typeNode = OpcUAKnownNodes.GetKnownNodeIfExist(dataTypeName);
            // The type node is looked up by its prefixed name and created only if missing, so
            // several instances of one FB share a single type node; arrays skip this step.
            if (typeNode == null && !si.DataType.IsArray)
            {
                typeNode = new OpcUAObjectTypeNode(
                    dataTypeName,
                    baseDataTypeName.WithObjectTypePrefix(),
                    nameSpaceIndex,                                        // default namespace index
                    0,
                    "", false, false);
                typeNode.References.Add(new OpcUAReferenceNode(
                    OpcConstants.SiemensStandard.Nodes.SimaticBlockType,
                    OpcConstants.UAStandard.References.HasSubtype, false));
                OpcUAKnownNodes.AddUserNode(typeNode);
            }

            if (si.Parent.DataType.IsArray)
            {
                // Elements of an array take the array-style browse name instead of their plain
                // name.
                actualName = si.ArrayBrowsableName();
            }
            // create UANode
            this.OpcUaNode = new OpcUAObjectNode(
                name,
                actualName,
                nameSpaceIndex,                                        // default namespace index
                0,
                parentNodeIdLocal,
                si.GetDescription(),
                false);
            // Only array elements get an explicit Organizes reference to the parent id.
            if (si.Parent.DataType.IsArray) // array element
            {
                // Add reference to parent
                this.OpcUaNode.References.Add(new OpcUAReferenceNode(
                    parentNodeIdLocal,
                    OpcConstants.UAStandard.References.Organizes.ToString(), false));
            }
            // Add reference to type of node: the base object type for arrays, otherwise the multi instance type
            if (si.DataType.IsArray)
            {
                OpcUaNode.References.Add(new OpcUAReferenceNode(
                    OpcConstants.UAStandard.Nodes.BaseObjectType,
                    OpcConstants.UAStandard.References.HasTypeDefinition, true));
            }
            else
            {
                // For a non-array item typeNode is non-null here, either found in the registry or
                // created above.
                OpcUaNode.References.Add(new OpcUAReferenceNode(
                    (typeNode).NodeIdLocal,
                    OpcConstants.UAStandard.References.HasTypeDefinition.ToString(), true));
            }
            
            this.OpcUaNode.ExportState = OpcConstants.ExportState.ToBeExported;
            OpcUAKnownNodes.AddUserNode(this.OpcUaNode);
        }
        /// <summary>
        /// Arrays hand back all their children unfiltered, so each element gets its own exporter;
        /// other items use the base class selection.
        /// </summary>
        protected override IReadOnlyList<IStructureItem> GetChildrenToBeExported()
        {
            if (!this.StructureItem.DataType.IsArray)
            {
                return base.GetChildrenToBeExported();
            }
            else
            {
                return this.StructureItem.Children;
            }
        }
        protected override void TraverseAndCreateOpcXmlExporterForChildren(XmlWriter xmlWriter)
        {
            // In the Data and DataFB contexts, and for arrays of multi-instances in an FB type
            // export, the children are traversed; in other contexts only this node is written, and
            // only when CheckChildrenCondition holds for the item.
            if (ExportContext == ExportContext.Data || ExportContext == ExportContext.DataFB || ExportContext == ExportContext.TypeExportArrayFB)
            {
                base.TraverseAndCreateOpcXmlExporterForChildren(xmlWriter);
            }
            else if (this.StructureItem.CheckChildrenCondition())
            {
                // export only if really needed
                this.OpcUaNode.Export(xmlWriter);
            }
        }
    }
}
