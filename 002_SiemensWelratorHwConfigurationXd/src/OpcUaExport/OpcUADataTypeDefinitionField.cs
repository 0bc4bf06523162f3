namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	using System;
	using System.Xml;
	using Siemens.Automation.Basics;
	using Siemens.Automation.DomainServices.StructureProvider;
	using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
	using Siemens.Welrator.Hwcn;

	/// <summary>
	/// Class to store the data of a dataType definition when creating
	/// the authoring data in form in OPC UA Export.
	/// </summary>
	internal class OpcUADataTypeDefinitionField
	{
		protected bool IsEnumeratedField { get; set; }
		protected bool IsOptional { get; set; }

		private string m_FieldDescription = "";
		private bool m_IsCompletelyDefined = true;
		private string m_FieldName;
		private AbstractOpcUATypeNode m_DataTypeNode;
		private int m_ValueRank = -1;
		private const string c_FieldElement = "Field";
		private const string c_FieldDescriptionSubElement = "Description";
		private const string c_FieldAttributeDataType = "DataType";
		private const string c_FieldAttributeName = "Name";
		private const string c_FieldAttributeIsOptional = "IsOptional";

		/// <summary>
		/// Constructor for a StructureItem Field.
		/// Child classes can use this constructor (as a Default constructor) and
		/// the constructor with parameters on demand.
		/// </summary>
		public OpcUADataTypeDefinitionField(IStructureItem item) : this()
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// The name is read before the data type check, but an item without a CTS data type
			// still fails the whole export.
			m_FieldName = item.GetName();
			if (!item.DataType.HasCtsDataType)
			{
				throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
			}
			string dataTypeNodeIdLocal = GetDataTypeNodeIdLocal(item);
			// The lookup result may be null when the id is not a known type node;
			// ExportRelatedAttributes then omits DataType, and ExportRelatedNodes skips
			// exporting it.
			m_DataTypeNode = OpcUAKnownNodes.GetKnownNode(dataTypeNodeIdLocal) as AbstractOpcUATypeNode;
			if (item.DataType.IsArray)
			{
				// Only array items get a value rank; scalars keep -1, which suppresses the
				// ValueRank attribute.
				m_ValueRank = item.GetValueRank();
			}
		}

		/// <summary>
		/// Constructor for a Definition that is is not a StructureItem, i.e. no subcomponent of a UDT for example.
		/// </summary>
		/// <param name="fieldName">Mandatory. The name of the Field.</param>
		/// <param name="dataTypeNodeIdLocal">Mandatory. The NodIdLocal of the corresponding UADataType in the NodeSet.</param>
		/// <param name="forceCheckForDataType">If true, the data type node is searched for among the known nodes. false otherwise.</param>
		/// <param name="valueRank">The value rank of the Field. Some fields contain arrays, which requires specification acc. to OPC UA standard.</param>
		/// <param name="description">A description of the Field.</param>
		public OpcUADataTypeDefinitionField(string fieldName, string dataTypeNodeIdLocal, bool forceCheckForDataType, int valueRank, string description) : this()
		{
			m_FieldName = fieldName;
			m_FieldDescription = description;
			if (forceCheckForDataType)
			{
				//only download fields, which are elementary data types, need to get their data types from a known node--not UDTs, they are exposed by OPC because
				//OPC creates Instances of the UDTs in the ServerData.xml
				m_DataTypeNode = OpcUAKnownNodes.GetKnownNode(dataTypeNodeIdLocal) as AbstractOpcUATypeNode;
			}
			m_ValueRank = valueRank;
		}

		/// <summary>
		/// Default constructor, which performs the main initialization.
		/// </summary>
		private OpcUADataTypeDefinitionField()
		{
			IsOptional = false;
			IsEnumeratedField = false;
		}

		/// <summary>
		/// This method create the related nodes of the definition fields. In some cases, the fields point to a
		/// dataTypeNode, which should be exported.
		/// </summary>
		internal void ExportRelatedNodes(XmlWriter xmlWriter)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			// Non-enumerated fields must export their data type node before the enclosing
			// Definition is written, so referenced types appear earlier in the file; ExportState
			// on that node ignores the request once it is already exported, so shared types are
			// written once.
			if (!IsEnumeratedField && m_DataTypeNode != null)
			{
				m_DataTypeNode.ExportState = OpcConstants.ExportState.ToBeExported;
				m_DataTypeNode.Export(xmlWriter);
			}
		}

		/// <summary>
		/// This method export the given dataTypeDefinition to a field. When there are multiple dataTypeDefinitions
		/// there will be multiple fields each with its one name attribute.
		/// </summary>
		public void Export(XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement(c_FieldElement);
			// Attributes must be written before the Description child element, because XmlWriter
			// cannot add attributes after content has started.
			ExportRelatedAttributes(xmlWriter);
			// Blank or whitespace-only descriptions produce no Description element.
			if (!string.IsNullOrWhiteSpace(m_FieldDescription))
			{
				xmlWriter.WriteStartElement(c_FieldDescriptionSubElement);
				xmlWriter.WriteString(m_FieldDescription);
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// This method create the attributes of the given dataTypeDefinition fields.
		/// </summary>
		/// <param name="xmlWriter">returns the XmlWriter with the export result added.</param>
		protected virtual void ExportRelatedAttributes(XmlWriter xmlWriter)
		{
			if (m_DataTypeNode != null)
			{
				xmlWriter.WriteAttributeString(c_FieldAttributeDataType, m_DataTypeNode.AliasNodeId);
			}
			xmlWriter.WriteAttributeString(c_FieldAttributeName, m_FieldName);
			// -1 is the default meaning scalar, so it is never written; any other rank, e.g. 1 for
			// a one-dimensional array, is.
			if (m_ValueRank != -1)
			{
				xmlWriter.WriteAttributeString("ValueRank", m_ValueRank.ToString());
			}
			if (IsOptional)
			{
				// Only true is ever written, as "True" from bool.ToString.
				xmlWriter.WriteAttributeString(c_FieldAttributeIsOptional, IsOptional.ToString());
			}
			// m_IsCompletelyDefined is initialised to true and not changed here, so this comment
			// is only emitted if that changes.
			if (!m_IsCompletelyDefined)
			{
				string errorMsg = "ERROR: DataTypeName is undefined !";
				xmlWriter.WriteComment(errorMsg);
			}
		}

		// References data type name
		private string GetDataTypeNodeIdLocal(IStructureItem item)
		{
			IDataType dataType = item.GetDataType();
			if (dataType.IsStruct)
			{
				return GetDataTypeNodeIdLocalFromStructuredType(item);
			}
			else if (dataType.IsString || dataType.IsElementary)
			{
				// Elementary and string types map to the upper-cased CTS name, e.g. a type named
				// "Bool" becomes "BOOL", which must match a known node id.
				return dataType.CtsDataType.Name.ToUpperInvariant();
			}
			else
			{
				throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
			}
		}

		/// <summary>
		/// This method returns the data type name for the given structure item value.
		/// </summary>
		/// <returns> returns a string with the data type name for the given structure item value.</returns>
		private string GetDataTypeNodeIdLocalFromStructuredType(IStructureItem item)
		{
			IDataType dataType = item.GetDataType();
			string ctsName = dataType.CtsDataType.Name;
			// Structs derived from a CTS data type are not exported as structured types and abort
			// the export.
			if (dataType.Struct.IsDerivedFromCtsDataType)
			{
				// For example UDINT [n], UINT, BOOL[n]
				throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
			}
			else if (ctsName == "Block_UDT" || ctsName.IsBlockSDT() || ctsName == "Struct")
			{
				return item.GetDataTypeNameForStructureType().WithDataTypePrefix();
				//e.g: DT_SERVICESINTERFACE:1 / DT_CIPSSI_MASTER_INTERFACE:334:2
			}
			else
			{
				throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
			}
		}
	}
}
