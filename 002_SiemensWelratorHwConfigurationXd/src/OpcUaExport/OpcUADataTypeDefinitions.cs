namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	using Siemens.Automation.DomainServices.StructureProvider;
	using System.Collections.Generic;
	using System.Xml;
	using System;

	/// <summary>
	/// Class that implements the Definition spec for an OPC UA DataType, which isused internally
	/// when creating OPC UA Export.
	/// This class consists of a list of fields with some additional information.
	/// </summary>
	internal class OpcUADataTypeDefinitions : AbstractOpcUANodeBase
	{
		#region Member Variables
		private IList<OpcUADataTypeDefinitionField> m_Definitions;
		private string m_DefinitionName;
		private AbstractOpcUATypeNode m_ParentDataTypeNode;
		private const string c_DefinitionAttributeName = "Name";
		#endregion
		#region Properties
		private IList<OpcUADataTypeDefinitionField> Definitions
		{
			get
			{
				return m_Definitions;
			}
		}

		protected override bool CanExport
		{
			get
			{
				// This override does not call the base check, so a Definition ignores its own
				// ExportState and standard flag; it is exported if it has fields or if the parent
				// type is completely defined, even with no fields.
				return (Definitions != null && Definitions.Count > 0) || m_ParentDataTypeNode.IsCompletelyDefined;
			}
		}

		public bool HasFields
		{
			get
			{
				return m_Definitions != null && m_Definitions.Count > 0;
			}
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Constructor for an Definition which needs to create the fields manually.
		/// Because of that, it needs to explicitly set values.
		/// </summary>
		/// <param name="parentDataTypeNode">mandatory Parameter specifying the DateTypeNode, whose component this Definition belongs to.</param>
		/// <param name="parentIsStandardNode">Parameter specifying if the DateTypeNode is a standard node or not.</param>
		public OpcUADataTypeDefinitions(AbstractOpcUATypeNode parentDataTypeNode, bool parentIsStandardNode) : base(OpcConstants.OpcUANodeTypes.Definition, parentIsStandardNode, true)
		{
			// The parent supplies the Definition's Name attribute and its completeness flag, so it
			// is required.
			if (parentDataTypeNode == null)
			{
				throw new ArgumentNullException("parentDataTypeNode");
			}

			m_ParentDataTypeNode = parentDataTypeNode;
			m_DefinitionName = parentDataTypeNode.BrowseName;
			m_Definitions = new List<OpcUADataTypeDefinitionField>();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Add a new subcomponent to the OpcUADataTypeDefinition.
		/// Fields are built from different kinds of Metadata:
		/// -StructureItems
		/// -DataTypeProviders
		/// -Hardcoded
		/// This function handles the creation of Fields code for different cases.
		/// Consequently, it is highly versatile!
		/// </summary>
		/// <param name="childDisplayName"> Mandatory. The name of the subcomponent for the Field.</param>
		/// <param name="childDataTypeNodeIdLocal">
		///	Mandatory for any data type nodes columns of json file.	Explanation for data type nodes columns in Json file: Entries are directing to NodeID in the UA NodeSet2.xml file.
		/// Basically you choose one of the Id marked with #DT#.The DataType should match from an UNDEFINED by default!
		/// - In Any case, the NodeId of the child that is meant to be added can be inserted here, the node will be searched for, and if found,
		/// the node will be referenced in the ExportFields automatically.
		/// </param>
		/// <param name="childValueRank"> Optional. The value rank of the subcomponent. For example for arrays.</param>
		/// <param name="description"> Optional. A description of the Field.</param>
		public void AddFields(string childDisplayName, string childDataTypeNodeIdLocal, int childValueRank = -1, string description = "")
		{
			// For non-standard parents each field name must map to a known variable type named
			// from the parent's variable-prefixed display name plus "_" and the field name, as in
			// the example below; otherwise an ArgumentException is thrown before anything is
			// added.
			if (!IsStandardNode)
			{
				string expCorrespondingVariableTypeNames = m_ParentDataTypeNode.DisplayName.WithVariablePrefix() + "_" + childDisplayName;
				//e.g the enum VariableType VT_SERVICESINTERFACE_REQUEST is expected to be defined in the node (if exists) as:
				//<Definition Name = "SERVICESINTERFACE">
				//	<Field Name="Request" DataType="VT_SERVICESINTERFACE_REQUEST"/>
				//</Definition>
				if (!Enum.IsDefined(typeof(OpcConstants.SiemensStandard.Types), expCorrespondingVariableTypeNames))
				{
					throw new ArgumentException("There is no child of the VariableType for the Definition field (" + expCorrespondingVariableTypeNames + ")  corresponding to the given display name (" + childDisplayName + ")!");
				}
			}
			AddFields(new OpcUADataTypeDefinitionField(childDisplayName, childDataTypeNodeIdLocal, true, childValueRank, description));
		}

		/// <summary>
		/// Add a new Field to the OpcUADataTypeDefinition.
		/// This function uses a IStructureItem (i.e. a child of a BlockStructure) to setup all
		/// required members of the Field. Consequently, a Field defined by a StructureItem is created!
		///
		/// This function maintains a standardized way to export a field for a DataTypeDefinition based on StructureItems.
		/// </summary>
		/// <param name="si">Mandatory. The StructureItem that is to be included into the Definition.</param>
		public void AddFields(IStructureItem si)
		{
			// Items that fail the children condition are silently skipped rather than added as
			// fields.
			if (!si.CheckChildrenCondition())
			{
				return;
			}
			//case: structureItem
			AddFields(new OpcUADataTypeDefinitionField(si));
		}

		/// <summary>
		/// Add a new Field to the OpcUADataTypeDefinition!
		/// This function maintains the connection between the fields and OPC UA.
		/// </summary>
		/// <param name="dataTypeDefinitionField"> Mandatory. The specification for the Field to be added.</param>
		public void AddFields(OpcUADataTypeDefinitionField dataTypeDefinitionField)
		{
			// Null fields are ignored instead of throwing, so callers may pass a possibly-null
			// field.
			if (dataTypeDefinitionField == null)
			{
				return;
			}
			Definitions.Add(dataTypeDefinitionField);
		}
		#endregion

		#region Implementations from Base Class
		/// <summary>
		/// This method exports the name attribute of the Definition.
		/// </summary>
		/// <param name="xmlWriter">The internal XmlWriter, the definition is written to.</param>
		protected override void ExportAttributes(XmlWriter xmlWriter)
		{
			xmlWriter.WriteAttributeString(c_DefinitionAttributeName, m_DefinitionName);
		}
		/// <summary>
		/// This method create the related nodes of the definition. In some cases the definitions have fields,
		/// which are dependent on other parameters, which need to be exported.
		/// </summary>
		/// <param name="xmlWriter">The internal XmlWriter, the definitions are written to.</param>
		internal override void ExportRelatedNodes(XmlWriter xmlWriter)
		{
			// Called when the parent type node exports its related nodes, so every field's data
			// type node is written before the parent element that holds this Definition.
			foreach (OpcUADataTypeDefinitionField definitionField in m_Definitions)
			{
				definitionField.ExportRelatedNodes(xmlWriter);
			}
		}
		/// <summary>
		/// This method writes all fields, which are defined in the dataTypeDefinition to xml.
		/// Each field is written in an xmlElement, and the element name accords to the given Field name.
		/// </summary>
		protected override void ExportSubElements(XmlWriter xmlWriter)
		{
			//Add fields to definition
			foreach (OpcUADataTypeDefinitionField dataTypeDefinitionField in Definitions)
			{
				dataTypeDefinitionField.Export(xmlWriter);
			}
		}
		/// <summary>
		/// A Definition has no related nodes of its own to propagate state to; its fields' nodes
		/// are marked when they are exported.
		/// </summary>
		protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
		{
		}
		#endregion
	}
}
