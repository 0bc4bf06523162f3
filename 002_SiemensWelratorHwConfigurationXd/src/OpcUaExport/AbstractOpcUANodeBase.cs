namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	using System;
	using System.Xml;
	using Siemens.Automation.Basics;

	/// <summary>
	/// Class that implements a general OPC UA NodeBase i.e. it covers OPC UA nodes that are general across OPC UA Object types.
	/// </summary>
	internal abstract class AbstractOpcUANodeBase
	{
		#region Member Variables
		private OpcConstants.ExportState m_ExportState;
		#endregion
		#region Properties
		private bool IsEmbeddedNode { get; set; }
		protected OpcConstants.OpcUANodeTypes OpcUANodeType { get; private set; }
		public bool IsStandardNode { get; private set; }

		public OpcConstants.ExportState ExportState
		{
			get
			{
				return m_ExportState;
			}

			set
			{
				// A node already marked AlreadyExported never changes state again, and setting the
				// same value is a no-op; this is what stops repeated or cyclic exports of related
				// nodes.
				if (m_ExportState == value || m_ExportState == OpcConstants.ExportState.AlreadyExported)
				{
					return;
				}
				else if (value == OpcConstants.ExportState.None)
				{
					// Going back to None is rejected, because None means "not selected" and
					// CanExport relies on it to skip the node.
					throw new RecoverableException("It is not allowed to reset ExportState: " + m_ExportState.ToString() + " -> " + value.ToString());
				}
				m_ExportState = value;
				if (value != OpcConstants.ExportState.AlreadyExported)
				{
					// Related nodes are only notified for ToBeExported-style changes; marking
					// AlreadyExported does not cascade, so each related node is exported by its
					// own call.
					SetExportStateOfRelatedNodes(value);
				}
			}
		}
		#endregion

		#region Virtual methods to be overridden by child classes
		protected virtual bool CanExport
		{
			get
			{
				// Standard nodes, nodes never marked for export (None) and nodes already written
				// are all skipped.
				if (IsStandardNode || ExportState == OpcConstants.ExportState.AlreadyExported || ExportState == OpcConstants.ExportState.None)
				{
					return false;
				}

				return true;
			}
		}

		protected virtual bool NeedExport
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// This method create the attributes of the given OPC UA node.
		/// </summary>
		/// <param name="xmlWriter">The internal XmlWriter.</param>
		protected abstract void ExportAttributes(XmlWriter xmlWriter);

		/// <summary>
		/// This method create the related nodes of the OPC UA node. For example if the node is a DataType
		/// with subcomponents, it will export all its subcomponents.
		/// </summary>
		internal abstract void ExportRelatedNodes(XmlWriter xmlWriter);

		/// <summary>
		/// This method export the sub elements of the OPC UA node. For example a DataType might
		/// have multiple subcomponents.
		/// </summary>
		/// <param name="xmlWriter">The internal XmlWriter.</param>
		protected abstract void ExportSubElements(XmlWriter xmlWriter);

		/// <summary>
		/// Child classes must implement this method, to install their own rules, when the exportState
		/// of this node is changed.
		/// </summary>
		/// <param name="newExportState">the new export state of this node.</param>
		protected abstract void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState);
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor for a OPC UA NodeBase, which sets the node type and the namespace,
		/// and initializes all rules for the node creation.
		/// </summary>
		/// <param name="opcNodeType">Defines the OPC UA node type.</param>
		/// <param name="isStandardNode">Defines if nodes are standard or not. Standard nodes will
		/// not be exported to the OPC xdd file when exporting a UDT.</param>
		/// <param name="isEmbeddedNode">This node will be created inside a variable node.
		/// It is defined not really well by the rules because it can have any type: int, string, struct..etc</param>
		protected AbstractOpcUANodeBase(OpcConstants.OpcUANodeTypes opcNodeType, bool isStandardNode = false, bool isEmbeddedNode = false)
		{
			OpcUANodeType = opcNodeType;
			IsStandardNode = isStandardNode;
			IsEmbeddedNode = isEmbeddedNode;
			m_ExportState = OpcConstants.ExportState.None;
		}
		#endregion
		#region Export
		/// <summary>
		/// This method define the export steps of the given OPC UA node.
		/// </summary>
		/// <param name="xmlWriter">The internal XmlWriter.</param>
		internal virtual void Export(XmlWriter xmlWriter)
		{
			if (!NeedExport || !CanExport)
			{
				return;
			}
			// The state is set before related nodes are exported so a related node pointing back
			// to this one finds it already exported and does not recurse.
			ExportState = OpcConstants.ExportState.AlreadyExported;
			// Embedded nodes such as Definitions are written inside their parent element, so their
			// related nodes are expected to be handled through the parent rather than here.
			if (!IsEmbeddedNode)
			{
				ExportRelatedNodes(xmlWriter);
			}
			// Related nodes are written first, as sibling elements ahead of this node's own start
			// element.
			xmlWriter.WriteStartElement(OpcUANodeType.ToString());
			ExportAttributes(xmlWriter);
			ExportSubElements(xmlWriter);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// This method write comments to OPC UA for Type and Variable nodes.
		/// </summary>
		/// <param name="xmlWriter">returns the XmlWriter with the export result added.</param>
		/// <param name="errorType"> Specifies the type of the message, either wanring or error.</param>
		/// <param name="errorMsg"> Specifies the message declared by the user.</param>
		public static void WriteCommentForMessages(XmlWriter xmlWriter, string errorType, string errorMsg, bool logError = true)
		{
			// logError is not used; the message is only written as an XML comment.
			xmlWriter.WriteComment(errorType + ": " + errorMsg);
		}
		#endregion
	}
}
