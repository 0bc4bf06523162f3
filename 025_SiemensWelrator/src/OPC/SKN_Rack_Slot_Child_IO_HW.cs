/*
 * Three exporters build OPC UA object nodes for data blocks: one for a global DB, one for an
 * instance DB typed by an FB object type node, and one for a multi-instance FB child. Each
 * constructor builds its node in the Siemens namespace, adds Organizes and HasTypeDefinition
 * references, and passes the node to OpcUAKnownNodes.AddUserNode. The instance and multi-instance
 * exporters look up the type definition node by its prefixed name and create it only when it is
 * not yet known, so instances of one FB can share one type node. The multi-instance exporter also
 * changes child traversal: for arrays it takes every child, and outside data contexts it writes
 * only its own node.
 */
using System.Xml;

using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;

using Siemens.Welrator.Hwcn;


namespace Siemens.Welrator.OPC
{

    /* Create OpcXmlExporter for DB and PLCTags global data blocks and global members  */
    internal class OpcXmlExporterGlobalDB : AbstractOpcXmlExporterBase
    {
        /// <summary>
        /// The base receives "DataBlocksGlobal" as the parent node id; name becomes the string node
        /// id and si.GetName() the browse name.
        /// </summary>
        public OpcXmlExporterGlobalDB(IStructureItem si, string name, ExportContext context)
            : base(si, "DataBlocksGlobal", context)
        {
            // Create Node Structure
            OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIdx = OpcConstants.OpcNamespaces.NamespaceIndex.Siemens;
            var opcUANodeIdRef = new OpcUAObjectNode(OpcUANodeIdFactory.CreateStringNodeId(name, si.GetName(), nameSpaceIdx), ParentNodeIdLocal, si.GetDescriptionProvider());
            OpcUAKnownNodes.AddUserNode(opcUANodeIdRef);
            // The reference back to the parent passes false as its last argument, while the type
            // definition reference below passes true.
            opcUANodeIdRef.References.Add(new OpcUAReferenceNode(opcUANodeIdRef.ParentNode.NodeIdLocal, OpcConstants.UAStandard.References.Organizes.ToString(), false));
            // A global DB gets no type node of its own and is typed as the standard
            // BaseObjectType.
            opcUANodeIdRef.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.BaseObjectType, OpcConstants.UAStandard.References.HasTypeDefinition, true));
            OpcUaNode = opcUANodeIdRef;
        }
    }


    /* Create OpcXmlExporter for Instance Data blocks */
    internal class OpcXmlExporterInstanceDB : AbstractOpcXmlExporterBase
    {

        public OpcXmlExporterInstanceDB(IStructureItem si, string name, string baseDataTypeName, ExportContext context)
            : base(si, "DataBlocksInstance", context)
        {
            // Create Node Structure
            OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIdx = OpcConstants.OpcNamespaces.NamespaceIndex.Siemens;
            //Instance_DB : CTN : FB1_DB
            var typeDefName = baseDataTypeName.WithObjectTypePrefix();
            // The type node is reused when it is already known and is created and added only on a
            // miss.
            AbstractOpcUANode baseType = OpcUAKnownNodes.GetKnownNodeIfExist(typeDefName);
            if (baseType == null)
            {
                baseType = new OpcUAObjectTypeNode(OpcUANodeIdFactory.CreateStringNodeId(typeDefName,baseDataTypeName.RemoveQuotes(), nameSpaceIdx));
                // A new FB type node is declared a subtype of SimaticBlockType.
                baseType.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.SimaticBlockType, OpcConstants.UAStandard.References.HasSubtype, false));
                OpcUAKnownNodes.AddUserNode(baseType);
            }
            //Instance_DB : CT : #FB1_DB_typename
            var opcUAId = OpcUANodeIdFactory.CreateStringNodeId(name, si.GetName(), nameSpaceIdx);
            OpcUaNode = new OpcUAObjectNode(opcUAId, ParentNodeIdLocal, si.GetDescriptionProvider());
            OpcUaNode.References.Add(new OpcUAReferenceNode(ParentNodeIdLocal, OpcConstants.UAStandard.References.Organizes.ToString(), false));
            OpcUaNode.References.Add(new OpcUAReferenceNode(baseType.NodeIdLocal, OpcConstants.UAStandard.References.HasTypeDefinition.ToString(), true));
            OpcUAKnownNodes.AddUserNode(OpcUaNode);
        }
    }

    /* Create OpcXmlExporter for Instance Data block Multi FB child */
    internal class OpcXmlExporterMultiFB : AbstractOpcXmlInstanceExporter
    {
        /// <summary>
        /// parentNodeIdLocal is the parent's prefixed name, which the factory builds as typeName.
        /// </summary>
        public OpcXmlExporterMultiFB(IStructureItem si, string name, string baseDataTypeName, string parentNodeIdLocal, ExportContext context)
            : base(si, parentNodeIdLocal, context)
        {
            OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIdx = OpcConstants.OpcNamespaces.NamespaceIndex.Siemens;

            // Approach is to create base type node for MultiFB and add reference to already existing base FB type node
            var opcUaBrowseName = si.GetName();
            var typeDefName = baseDataTypeName.WithObjectTypePrefix();
            // For an array, baseType may stay null; this is harmless because arrays take the
            // BaseObjectType branch below and never dereference baseType.
            AbstractOpcUANode baseType = OpcUAKnownNodes.GetKnownNodeIfExist(typeDefName);
            // Check for array case. There will be only one reference for MultiFB array
            if (baseType==null && !si.DataType.IsArray)
            {
                baseType = new OpcUAObjectTypeNode(OpcUANodeIdFactory.CreateStringNodeId(typeDefName, baseDataTypeName.RemoveQuotes(), nameSpaceIdx));
                baseType.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.SimaticBlockType, OpcConstants.UAStandard.References.HasSubtype, false));
                OpcUAKnownNodes.AddUserNode(baseType);
            }

            // An element whose parent is an array takes its browse name from the normalized array
            // index rather than from its own name.
            if (si.Parent.DataType.IsArray)
            {
                opcUaBrowseName = si.NormalizeArrayIndex();
            }

            var opcUAId = OpcUANodeIdFactory.CreateStringNodeId(name, opcUaBrowseName, nameSpaceIdx);

            OpcUaNode = new OpcUAObjectNode(opcUAId, ParentNodeIdLocal, si.GetDescriptionProvider());
            // Only array elements get an explicit Organizes reference to their parent.
            if (si.Parent.DataType.IsArray)
            {
                OpcUaNode.References.Add(new OpcUAReferenceNode(ParentNodeIdLocal, OpcConstants.UAStandard.References.Organizes.ToString(), false));
            }
            // An array of multi-instances has no FB type node, so it is typed as BaseObjectType.
            if (si.DataType.IsArray)
            {
                OpcUaNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.BaseObjectType, OpcConstants.UAStandard.References.HasTypeDefinition, true));
            }
            else
            {
                OpcUaNode.References.Add(new OpcUAReferenceNode(baseType.NodeIdLocal, OpcConstants.UAStandard.References.HasTypeDefinition.ToString(), true));
            }

            OpcUaNode.ExportState = OpcConstants.ExportState.ToBeExported;

            OpcUAKnownNodes.AddUserNode(OpcUaNode);
        }

        protected override System.Collections.Generic.IReadOnlyList<IStructureItem> GetChildrenToBeExported()
        {
            // For an array, every child is returned and the base selection is bypassed.
            if (!StructureItem.DataType.IsArray)
            {
                return base.GetChildrenToBeExported();
            }
            return StructureItem.Children;
        }

        protected override void TraverseAndCreateOpcXmlExporterForChildren(XmlWriter xmlWriter)
        {
            // The factory turns a multi-instance array inside an FB type export into
            // TypeExportArrayFB, so its elements are traversed here like data contexts.
            if(ExportContext == ExportContext.Data || ExportContext == ExportContext.DataFB
                || ExportContext == ExportContext.TypeExportArrayFB)
            {
                base.TraverseAndCreateOpcXmlExporterForChildren(xmlWriter);
            }
            else
            {
                // Export the UANode without its children if any, because there is no associated OpcXmlExporter
                // For the moment MultiFB is only exported when a DataElementary is its direct parent or is in a DataElementary hierarchy
                if (StructureItem.CheckChildrenCondition())
                {
                    // In the other contexts, only this node is written, and only when
                    // CheckChildrenCondition holds.
                    OpcUaNode.Export(xmlWriter);
                }
            }
        }
    }
}
