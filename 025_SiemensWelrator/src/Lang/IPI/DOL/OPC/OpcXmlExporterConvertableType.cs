/*
 * Wraps a structure item that has no dedicated exporter and, when it proves to be a LocalizedText,
 * ByteString, Guid or dynamic array, builds one OPC UA variable node of that native type in the
 * constructor. The constructor also marks the parent's data type node and the nodes referred to by
 * the parent and that data type as converted. It puts the item's children on the skip list. Export
 * writes the related nodes and then the node, but only if the constructor didn't decide to skip.
 */
using System;
using System.Globalization;
using System.Xml;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.IPI.File;
using Siemens.Welrator.OPC;
using Siemens.Welrator.OPC.Identity;

namespace Siemens.Welrator.Lang.IPI.DOL.OPC {
	/// <summary>
	/// convert a structure item where exporter isn't available to a native type
	/// </summary>
	internal class OpcXmlExporterConvertableType : AbstractOpcXmlExporterBase {
		public OpcXmlExporterConvertableType(IStructureItem si, string name, string parentName, ExportContext exportContext)
			: base(si, parentName, exportContext) {
			// Skipping is the default. Only a confirmed match in one of the four cases below
			// clears it, so any other complex type stays skipped.
			m_NeedsToBeSkipped = true;
			// Each identity-service call overwrites m_ErrorCode, so the check further down sees
			// the code of the last call made, for example IsGuid for a Guid item.
			String memberDataType = OpcUAKnownNodes.m_IdentityService.GetComplexDataType(si, out m_ErrorCode);
			switch (memberDataType) {
				case RealDataTypeNames.LocalizedText:
					if (OpcUAKnownNodes.m_IdentityService.IsLocalizedText(si, out m_ErrorCode)) {
						m_NeedsToBeSkipped = false;
					}
					break;
				case RealDataTypeNames.ByteString:
					if (OpcUAKnownNodes.m_IdentityService.IsByteString(si, out m_ErrorCode)) {
						m_NeedsToBeSkipped = false;
					}
					break;
				case RealDataTypeNames.Guid:
					if (OpcUAKnownNodes.m_IdentityService.IsGuid(si, out m_ErrorCode)) {
						m_NeedsToBeSkipped = false;
					}
					break;
				case RealDataTypeNames.DynamicArray:
					if(OpcUAKnownNodes.m_IdentityService.IsDynamicArray(si, out m_ErrorCode)) {
						// The node type becomes the upper-cased real CTS type name of the second
						// child (index 1), so a dynamic array item needs at least two children
						// here.
						memberDataType = si.Children[1].GetDataType().CtsDataType.RealName().ToUpper(CultureInfo.InvariantCulture);
						m_NeedsToBeSkipped = false;
						m_IsDynamicArray = true;
					}
					break;
			}

			// This runs before the skip check, so the parent's related nodes are recorded as
			// converted even when this item itself is skipped.
			m_ParentNode = OpcUAKnownNodes.GetKnownNodeIfExist(this.ParentNodeIdLocal) as OpcUAVariableNode;
			if (m_ParentNode != null) {
				AddRelatedNodesToSkipList(m_ParentNode);
			}

			if(m_ErrorCode != 0 || m_NeedsToBeSkipped) {
				m_NeedsToBeSkipped = true;
				return;
			}

			OpcUAVariableNode newNode = null;
			if (m_IsDynamicArray) {
				newNode = this.CreateDynamicArrayVariableNode(name, memberDataType, ParentNodeIdLocal);
			}
			else {
				newNode = this.CreateVariableNode(name, memberDataType, ParentNodeIdLocal, false);
			}
			newNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.BaseDataVariableType,
				OpcConstants.UAStandard.References.HasTypeDefinition, true));

			// A top-level tag hangs under its parent by an Organizes reference. Any other item
			// with a parent uses HasComponent.
			if (si.Parent == null && si.IsTag()) {
				newNode.References.Add(new OpcUAReferenceNode(newNode.ParentNode.NodeIdLocal,
					OpcConstants.UAStandard.References.Organizes.ToString(), false));
			}
			else if(newNode.ParentNode != null) {
				newNode.References.Add(new OpcUAReferenceNode(newNode.ParentNode.NodeIdLocal,
					OpcConstants.UAStandard.References.HasComponent.ToString(), false));
			}

			newNode.ExportState = OpcConstants.ExportState.ToBeExported;

			this.OpcUaNode = newNode;
			OpcUAKnownNodes.AddUserNode(this.OpcUaNode);
			foreach (var item in si.Children) {
				OpcUAKnownNodes.AddItemNeedingToBeSkippedToList(item);
			}
		}
		private bool m_NeedsToBeSkipped;
		
		public override void Export(XmlWriter xmlWriter, ExportContext context) {
			if (xmlWriter == null) {
				throw new ArgumentNullException("xmlWriter");
			}

			if (!m_NeedsToBeSkipped) {
				this.OpcUaNode.ExportRelatedNodes(xmlWriter);
				this.OpcUaNode.Export(xmlWriter);
			}
		}

		private void AddRelatedNodesToSkipList(OpcUAVariableNode parent) {
			if (parent == null) {
				return;
			}
			OpcUADataTypeNode parentDataTypeNode = parent.GetDataTypeNode();
			foreach (AbstractOpcUANode node in parentDataTypeNode.References.GetReferredNodes()) {
				OpcUAKnownNodes.AddConvertedNodeToList(node);
			}
			OpcUAKnownNodes.AddConvertedNodeToList(parentDataTypeNode);

			foreach (AbstractOpcUANode node in parent.References.GetReferredNodes()) {
				OpcUAKnownNodes.AddConvertedNodeToList(node);
			}
		}

		private bool m_IsDynamicArray;
		private uint m_ErrorCode;
		private OpcUAVariableNode m_ParentNode;
	}
}
