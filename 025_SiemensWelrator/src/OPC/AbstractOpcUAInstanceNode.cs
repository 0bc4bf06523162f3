/*
 * Adds the parent-node link to every instance node. The constructor resolves a local parent id
 * through the known-nodes registry. On export, the parent node is written ahead of this node's own
 * related nodes, and a ParentNodeId attribute is emitted. The state check reports a missing or
 * not-yet-exported parent both as an XML comment and as a collector log entry. A parent exists
 * only when a non-empty local id was given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
	// Contains all well known properties common to all instance types.
	internal abstract class AbstractOpcUAInstanceNode : AbstractOpcUANode
	{
		//The dedicated Node-Objekt, from where this instance is derived from.
		private AbstractOpcUANode m_ParentNode;
		protected string ParentNodeId { get; private set; }
		public AbstractOpcUANode ParentNode { get => m_ParentNode; private set => m_ParentNode = value; }

		#region construction
		protected AbstractOpcUAInstanceNode(OpcConstants.OpcUANodeTypes opcNodeType, IOpcUANodeIdAttribute nodeIdAttribute, string parentNodeIDLocal, IOpcUADescriptionProvider descriptionProvider, bool isStandardNode) : base(opcNodeType, nodeIdAttribute, descriptionProvider, isStandardNode)
		{
			// With a non-empty id, ParentNodeId becomes the resolved node's full NodeId; otherwise
			// it keeps the given null or empty value and the parent stays null.
			if (!string.IsNullOrEmpty(parentNodeIDLocal))
			{
				//Get ParentType node that can be found throught the NodeId in known nodes Dictionary of standard nodes
				m_ParentNode = OpcUAKnownNodes.GetKnownNode(parentNodeIDLocal);
				ParentNodeId = m_ParentNode.NodeId; //Get the full adress for better readability
			}
			else
			{//ParentNode is null.
				m_ParentNode = null;
				ParentNodeId = parentNodeIDLocal;
			}
		}
		#endregion

		internal override void ExportRelatedNodes(XmlWriter xmlWriter)
		{
			// The parent is exported before the references handled by the base; a null parent just
			// skips this step.
			if (m_ParentNode != null)
			{
				m_ParentNode.Export(xmlWriter);
			}
			base.ExportRelatedNodes(xmlWriter);
		}

		#region Export related 
		protected override void ExportAttributes(XmlWriter xmlWriter)
		{
			base.ExportAttributes(xmlWriter);
			if (m_ParentNode != null)
				xmlWriter.WriteAttributeString("ParentNodeId", ParentNodeId);
		}
		internal override void CheckRelatedNodesExportState(XmlWriter xmlWriter)
		{
			base.CheckRelatedNodesExportState(xmlWriter);

			// The base check always runs first; this flag only gates the parent check below.
			if (!PerformExportStateCheck)
				return;
			//Check parent node
			if (m_ParentNode == null)
			{
				string warningOrError = "ERROR";
				// A missing parent is downgraded to a warning when this node is a standard node.
				if (IsStandardNode)
					warningOrError = "WARNING";
				string message = ": ParentNode of  node \"" + NodeId + "\" (" + DisplayName + ") is not yet defined! No export of parent node (" + ParentNodeId + ") is possible!";
				OpcXmlExporterErrorCollector.LogError(warningOrError, message);
				xmlWriter.WriteComment(warningOrError + ": " + message);
			}
			else if ((!m_ParentNode.IsStandardNode) && (m_ParentNode.ExportState != OpcConstants.ExportState.AlreadyExported))
			{
				if ((m_ParentNode.ExportState == OpcConstants.ExportState.Default) || (m_ParentNode.ExportState == OpcConstants.ExportState.ToBeExported))
				{
					string errorHeader = "ERROR";
					string message = "ParentNode: \"" + m_ParentNode.NodeId + "\" (" + m_ParentNode.DisplayName + ") is needed to be exported (current ExportState: " + m_ParentNode.ExportState + ") !";
					OpcXmlExporterErrorCollector.LogError(errorHeader, message);
					xmlWriter.WriteComment(errorHeader + ":" + message);
					m_ParentNode.CheckRelatedNodesExportState(xmlWriter);
				}
			}
		}
		#endregion

	}
}
