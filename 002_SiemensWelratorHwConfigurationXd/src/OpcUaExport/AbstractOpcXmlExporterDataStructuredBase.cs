/*
 * Base for exporters of structured items. Each one is represented by a folder-typed object node
 * that organizes it under its parent. The constructor builds this node, registers it in
 * OpcUAKnownNodes and hands it to the base class as OpcUaNode. In the data contexts (Data,
 * DataUDT, DataFB, DataSDT) the full base export runs, including the section folder and the child
 * exporters. In every other context only the object node is written, and only when the item's
 * children condition holds. The private helpers build variable, variable type and data type nodes
 * and look up existing type nodes by prefixed id, so each data type is registered once.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// This class is the base class of the Xml exporter for structured and non-elementary data types for OPC UA export.
    /// </summary>
    internal abstract class AbstractOpcXmlExporterDataStructuredBase : AbstractOpcXmlExporterBase
    {
        /// <summary>
        /// Constructor of Xml exporter for structured and non-elementary data types for OPC UA export.
        /// </summary>
        /// <param name="si">Structure item to be exported.</param>
        /// <param name="name">Name of the structure item to be exported.</param>
        /// <param name="parentName">Name of the parent of the structure item.</param>
        /// <param name="exportContext"/>
        protected AbstractOpcXmlExporterDataStructuredBase(IStructureItem si, string name, string parentName, ExportContext exportContext) : base(si, parentName, exportContext)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            // Uses the same S7 namespace index as the base class field, here formatted from a uint
            // cast.
            string nameSpace = ((uint)(OpcConstants.OpcNamespaceIndex.S7)).ToString();
            // The name parameter becomes the node id, while the browse name and description come
            // from the item.
            OpcUAObjectNode opcUAObject = new OpcUAObjectNode(name, si.GetName(), nameSpace, 0, this.ParentName, si.GetDescription(), false);
            // Registered before the references are added; opcUAObject.ParentNode is read on the
            // next line.
            OpcUAKnownNodes.AddUserNode(opcUAObject);

            // Don't touch the order of references if you are not sure what you are doing.
            opcUAObject.References.Add(new OpcUAReferenceNode(opcUAObject.ParentNode.NodeIdLocal, OpcConstants.UAStandard.References.Organizes.ToString(), false));
            opcUAObject.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.FolderType, OpcConstants.UAStandard.References.HasTypeDefinition, true));
            // Setting OpcUaNode lets the base Export and traversal write this object node.
            this.OpcUaNode = opcUAObject;
        }

        /// <summary>
        /// Method to retrieve children to the export.
        /// </summary>
        /// <returns>List of the IStructureItem that should be exported.</returns>
        protected override IReadOnlyList<IStructureItem> GetChildrenToBeExported()
        {
            // Unlike the base version, array items are traversed here, so their element items
            // become child nodes.
            IReadOnlyList<IStructureItem> children = null;

            if (this.StructureItem.Children != null && this.StructureItem.Children.Count > 0 &&
                !this.StructureItem.DataType.IsString)
            {
                children = this.StructureItem.Children;
            }

            return children;
        }

        protected override void TraverseAndCreateOpcXmlExporterForChildren(System.Xml.XmlWriter xmlWriter)
        {
            // Only in data contexts are the children expanded through the base traversal.
            if (ExportContext == ExportContext.Data || ExportContext == ExportContext.DataUDT || ExportContext == ExportContext.DataFB || ExportContext == ExportContext.DataSDT)
            {
                base.TraverseAndCreateOpcXmlExporterForChildren(xmlWriter);
            }

            else if (this.StructureItem.CheckChildrenCondition())
            {
                // In the other contexts the children are not visited and only the object node is
                // written.
                this.OpcUaNode.Export(xmlWriter);
            }
        }

        /// <summary>
        /// Builds an array or scalar variable node for a structured item; it passes true so that no
        /// start value is set. HasComponent to the parent is added only when the item has no
        /// section, because sectioned items are linked through their section folder instead.
        /// </summary>
        private OpcUAVariableNode CreateVariableNodeWithReferences(IStructureItem si, string name, OpcUADataTypeNode dataTypeNode, OpcUAVariableTypeNode variableTypeNode)
        {
            OpcUAVariableNode variableNode = null;

            if (si.DataType.IsArray)
            {
                variableNode = this.CreateArrayVariableNode(name, dataTypeNode.NodeIdLocal, this.ParentName);
            }
            else
            {
                variableNode = this.CreateVariableNode(name, dataTypeNode.NodeIdLocal, this.ParentName, true);
            }

            variableNode.References.Add(new OpcUAReferenceNode(variableTypeNode.NodeIdLocal, OpcConstants.UAStandard.References.HasTypeDefinition.ToString(), true));

            if (si.GetSection() == null)
            {
                variableNode.References.Add(new OpcUAReferenceNode(variableNode.ParentNode.NodeIdLocal, OpcConstants.UAStandard.References.HasComponent.ToString(), false));
            }

            // Marked so that the node is written when exported.
            variableNode.ExportState = OpcConstants.ExportState.ToBeExported;

            return variableNode;
        }

        /// <summary>
        /// Types derived from the system library get the Simatic system structures variable type as
        /// their base; all others get the Simatic structures type.
        /// </summary>
        private OpcUAVariableTypeNode GetBaseVariableTypeNode(IStructureItem item)
        {
            string baseVariableTypeNodeIdLocal = null;

            if (item.GetDataType().Struct.IsDerivedFromSystemLibrary())
            {
                baseVariableTypeNodeIdLocal = OpcConstants.SiemensStandard.Types.SimaticSystemStructuresType.ToString();
            }
            else
            {
                baseVariableTypeNodeIdLocal = OpcConstants.SiemensStandard.Types.SimaticStructuresType.ToString();
            }

            return OpcUAKnownNodes.GetKnownNode(baseVariableTypeNodeIdLocal) as OpcUAVariableTypeNode;
        }

        /// <summary>
        /// The data type counterpart of GetBaseVariableTypeNode, with the same choice between
        /// system and non-system types.
        /// </summary>
        private OpcUADataTypeNode GetBaseDataTypeNode(IStructureItem item)
        {
            string baseDataTypeNodeIdLocal = null;

            if (item.GetDataType().Struct.IsDerivedFromSystemLibrary())
            {
                baseDataTypeNodeIdLocal = OpcConstants.SiemensStandard.Types.SimaticSystemStructures.ToString();
            }
            else
            {
                baseDataTypeNodeIdLocal = OpcConstants.SiemensStandard.Types.SimaticStructures.ToString();
            }

            return OpcUAKnownNodes.GetKnownNode(baseDataTypeNodeIdLocal) as OpcUADataTypeNode;
        }

        /// <summary>
        /// Array items always use the standard BaseVariableType. Otherwise an existing node under
        /// the prefixed id is reused. If none exists, a new one is registered as a subtype of
        /// baseVariableType, with the quotes removed from its browse name unless
        /// ContainsMoreTwoQuotes is true.
        /// </summary>
        private OpcUAVariableTypeNode CreateVariableTypeNode(string dataType, string nameSpace, OpcUADataTypeNode dataTypeNode, OpcUAVariableTypeNode baseVariableType)
        {
            if (this.StructureItem.DataType.IsArray)
            {
                return OpcUAKnownNodes.GetKnownNode(OpcConstants.UAStandard.Nodes.BaseVariableType.ToString()) as OpcUAVariableTypeNode;
            }

            OpcUAVariableTypeNode variableTypeNode = OpcUAKnownNodes.GetKnownNodeIfExist(dataType.WithVariableTypePrefix()) as OpcUAVariableTypeNode;

            if (variableTypeNode == null)
            {
                string browseName = dataType.ContainsMoreTwoQuotes() ?  dataType : dataType.RemoveQuotes();
                
                variableTypeNode = new OpcUAVariableTypeNode(dataType.WithVariableTypePrefix(), browseName, nameSpace, 0, dataTypeNode.NodeIdLocal, "", -1, null, false, false, false);
                OpcUAKnownNodes.AddUserNode(variableTypeNode);
                variableTypeNode.References.Add(new OpcUAReferenceNode(baseVariableType.NodeIdLocal, OpcConstants.UAStandard.References.HasSubtype.ToString(), false));
            }

            return variableTypeNode;
        }

        /// <summary>
        /// Reuses the structured data type node under the prefixed id. If none exists, it creates
        /// and registers one as a subtype of baseDataType, using the same rule for quotes in the
        /// browse name.
        /// </summary>
        private OpcUAStructuredDataTypeNode CreateDataTypeNode(string dataType, string nameSpace, OpcUADataTypeNode baseDataType)
        {
            OpcUAStructuredDataTypeNode dataTypeNode = OpcUAKnownNodes.GetKnownNodeIfExist(dataType.WithDataTypePrefix()) as OpcUAStructuredDataTypeNode;

            if (dataTypeNode == null)
            {
                var browseName = dataType.ContainsMoreTwoQuotes() ? dataType : dataType.RemoveQuotes();

                dataTypeNode = new OpcUAStructuredDataTypeNode(dataType.WithDataTypePrefix(), browseName, nameSpace, 0, "", false, false);
                OpcUAKnownNodes.AddUserNode(dataTypeNode);
                dataTypeNode.References.Add(new OpcUAReferenceNode(baseDataType.NodeIdLocal, OpcConstants.UAStandard.References.HasSubtype.ToString(), false));
            }

            return dataTypeNode;
        }
    }
}
