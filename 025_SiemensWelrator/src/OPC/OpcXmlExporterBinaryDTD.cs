/*
 * Creates and registers two address-space nodes for one structured data type: a String variable
 * holding the type name, and an object node for its default binary encoding. The description node
 * is built and added to OpcUAKnownNodes first. The encoding node needs its NodeIdLocal for the
 * HasDescription reference, and it is then registered as well. The encoding node becomes
 * OpcUaNode, so Export writes through that node.
 */
using System.Xml;
using Siemens.Automation.DomainServices.StructureProvider;


namespace Siemens.Welrator.OPC
{
	internal class OpcXmlExporterBinaryDTD : AbstractOpcXmlExporterBase
	{
		private readonly string m_NameOfDataType;

		private readonly OpcConstants.OpcNamespaces.NamespaceIndex m_NameSpaceIndex = OpcConstants.OpcNamespaces.NamespaceIndex.Siemens;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="structuredType">The StructuredType provided by DS</param>
		internal OpcXmlExporterBinaryDTD(IStructureItem structuredType)
			: base(structuredType, (structuredType.Parent != null) ? structuredType.Parent.GetFullQuotedNameWithParents() : "", ExportContext.DataTypeDictionaryExport)
		{
			m_NameOfDataType = structuredType.GetDataTypeNameForStructureType(false);

			// The access level comes from the type's UADataType consumer access, adjusted by
			// whether the variable is atomic.
			OpcUAVariableNode _TypeDescriptionNode = CreateTypeDescriptionNode(structuredType.Access[Consumer.UADataType].AsVariableReadOnlyAccessLevel(structuredType.IsVariableAtomic()));
			OpcUAKnownNodes.AddUserNode(_TypeDescriptionNode);
			OpcUAObjectNode _TypeEncodingNode = CreateTypeEncodingNode(_TypeDescriptionNode.NodeIdLocal);

			OpcUAKnownNodes.AddUserNode(_TypeEncodingNode);

			// Export delegates to the node stored here, which is the encoding node.
			OpcUaNode = _TypeEncodingNode;
		}

		public void Export(XmlWriter xmlWriter)
		{
			OpcUaNode.Export(xmlWriter);
		}

		private OpcUAVariableNode CreateTypeDescriptionNode(OpcConstants.VariableAccessLevel accessLevel)
		{
			// The identifier is the type name with the type-description prefix, in the Siemens
			// namespace index.
			OpcUANodeIdAttributeString nodeIdTypeDescription = OpcUANodeIdFactory.CreateStringNodeId(
				m_NameOfDataType.WithTypeDescriptionPrefix(), m_NameOfDataType, m_NameSpaceIndex);

			OpcUAVariableNode _TypeDescriptionNode = new OpcUAVariableNode(nodeIdTypeDescription,
				OpcConstants.UAStandard.Types.String.ToString(),
				OpcConstants.SiemensStandard.Nodes.OPC_DataTypeDictionary.ToString(),
				accessLevel);
			_TypeDescriptionNode.References.Add(new OpcUAReferenceNode(
				OpcConstants.UAStandard.Nodes.DataTypeDescriptionType.ToString(),
				OpcConstants.UAStandard.References.HasTypeDefinition.ToString(),
				true));
			// Links the description node to its parent node through HasComponent.
			_TypeDescriptionNode.References.Add(new OpcUAReferenceNode(
				_TypeDescriptionNode.ParentNode.NodeIdLocal,
				OpcConstants.UAStandard.References.HasComponent.ToString(),
				false));

			// The node and its value hold separate export states, so both are set to ToBeExported.
			_TypeDescriptionNode.ExportState = OpcConstants.ExportState.ToBeExported;
			_TypeDescriptionNode.Value.AddValue(m_NameOfDataType);
			_TypeDescriptionNode.Value.ExportState = OpcConstants.ExportState.ToBeExported;

			return _TypeDescriptionNode;
		}

		private OpcUAObjectNode CreateTypeEncodingNode(string typeDescriptionNodeId)
		{
			// The identifier is the type name with the type-encoding prefix in the Siemens
			// namespace, and "Default Binary" is paired with the standard namespace index.
			OpcUAObjectNode _TypeEncodingNode = new OpcUAObjectNode(
				OpcUANodeIdFactory.CreateStringNodeId(m_NameOfDataType.WithTypeEncodingPrefix(),
				"Default Binary", m_NameSpaceIndex, OpcConstants.OpcNamespaces.NamespaceIndex.Standard));
			_TypeEncodingNode.References.Add(new OpcUAReferenceNode(
				OpcConstants.UAStandard.Nodes.DataTypeEncodingType,
				OpcConstants.UAStandard.References.HasTypeDefinition,
				true));
			_TypeEncodingNode.References.Add(new OpcUAReferenceNode(
				typeDescriptionNodeId,
				OpcConstants.UAStandard.References.HasDescription.ToString(),
				true));
			// Ties the encoding to the data type node, whose id is the type name with the
			// data-type prefix.
			_TypeEncodingNode.References.Add(new OpcUAReferenceNode(
				m_NameOfDataType.WithDataTypePrefix(),
				OpcConstants.UAStandard.References.HasEncoding.ToString(),
				false));

			_TypeEncodingNode.ExportState = OpcConstants.ExportState.ToBeExported;
			return _TypeEncodingNode;
		}
	}
}
