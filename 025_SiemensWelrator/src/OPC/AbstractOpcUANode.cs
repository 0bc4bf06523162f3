using System;
using System.Xml;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
	// Contains all well known properties common to all node types.
	internal abstract class AbstractOpcUANode : AbstractOpcUAElement
	{
		#region Opc-Common properties
		/// <summary>
		/// NodeId, that corresponds to transaltational adress.
		/// </summary>
		public string NodeId
		{
			get { return m_NodeIdAttribute.NodeId; }
		}
		/// <summary>
		/// Browse Name := "Welrator/variabletype"
		/// </summary>
		public string BrowseName
		{
			get { return m_NodeIdAttribute.BrowseName; }
		}

		/// <summary>
		/// Display Name.
		/// </summary>
		public string DisplayName
		{
			get { return m_NodeIdAttribute.DisplayName; }
		}

		/// <summary>
		/// Data Object for localized Text.
		/// Description used later as the attribute defined in OPTC-UA
		/// </summary>
		public IOpcUADescriptionProvider DescriptionProvider { get; }
		#endregion

		/// <summary>
		/// Node-Id local (relative to the server)
		/// </summary>
		public string NodeIdLocal
		{
			get { return m_NodeIdAttribute.NodeIdLocal; }
		}

		public bool HasAlias {get; protected set;}

		/// <summary>
		/// With an alias, standard nodes are referenced by DisplayName and other nodes by
		/// NodeIdLocal. Without one, the full NodeId is used.
		/// </summary>
		public string AliasNodeId
		{
			get
			{
				if (HasAlias)
				{
					if (IsStandardNode)
						return DisplayName;
					return NodeIdLocal;
				}
				else
				{
					return NodeId;
				}
			}
		}

		public OpcUAReferences References {get; private set;}
		
        #region Construction
        protected AbstractOpcUANode(OpcConstants.OpcUANodeTypes opcNodeType, IOpcUANodeIdAttribute nodeIdAttr, IOpcUADescriptionProvider descriptionProvider, bool isStandardNode) : base(opcNodeType, isStandardNode, false)
		{
			m_NodeIdAttribute = nodeIdAttr;
			DescriptionProvider = descriptionProvider;

			References = new OpcUAReferences(this);
		}
		#endregion


		#region Export
		/// <summary>
		/// Export method
		/// </summary>
		/// <param name="xmlWriter"></param>
		public void ExportAlias(XmlWriter xmlWriter)
		{
			if (!HasAlias)
				return;
			if (this.ExportState == OpcConstants.ExportState.Default)
				return;

			if (IsStandardNode || ExportState == OpcConstants.ExportState.AlreadyExported)
			{
				xmlWriter.WriteStartElement("Alias");
					xmlWriter.WriteAttributeString("Alias", AliasNodeId);
				// The element text is the full NodeId that the alias stands for.
				xmlWriter.WriteString(NodeId);
				xmlWriter.WriteEndElement();
			}
		}


		protected override void ExportAttributes(XmlWriter xmlWriter)
		{
			m_NodeIdAttribute.ExportAttributes(xmlWriter);
		}
		
		internal override void ExportRelatedNodes(XmlWriter xmlWriter)
		{
			References.ExportRelatedNodes(xmlWriter);
		}
		
		protected override void ExportSubElements(XmlWriter xmlWriter)
		{
			m_NodeIdAttribute.ExportSubElements(xmlWriter);
			if (DescriptionProvider != null)
			{
				// Each non-empty localized text becomes its own Description element; empty entries
				// are skipped.
				foreach (var item in DescriptionProvider.LocalizedTexts)
				{
					if (!string.IsNullOrEmpty(item.Value))
					{
						xmlWriter.WriteStartElement("Description");
						xmlWriter.WriteValue(item.Value);
						xmlWriter.WriteEndElement();
					}
				}
			}
			// References are written after the identity sub-elements and the descriptions.
			References.Export(xmlWriter);
		}

		/// <summary>
		/// Setting the state on References passes it on to the referenced nodes.
		/// </summary>
		protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
		{
			References.ExportState = newExportState;
		}

		internal override void CheckRelatedNodesExportState(XmlWriter xmlWriter)
		{
			//Not shared by all types, implemented individually
		}
		#endregion
		
		private readonly IOpcUANodeIdAttribute m_NodeIdAttribute;
	}
}
