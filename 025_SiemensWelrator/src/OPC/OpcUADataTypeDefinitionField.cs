/*
 * Represents one field of an OPC UA data type definition and writes it as an element with
 * DataType, Name, ValueRank, IsOptional and ArrayDimensions attributes plus an optional
 * Description child. A field is built either from a structure item or from explicit name and type
 * values. For a structure item the data type is resolved and, for potential complex types,
 * remapped to a fixed OPC UA type name. Before its own export, the field can export the type node
 * it references so that type is written too.
 */
using System;
using Siemens.Automation.DomainServices.StructureProvider;
using System.Xml;
using System.Globalization;


namespace Siemens.Welrator.OPC
{
	internal class OpcUADataTypeDefinitionField : AbstractOpcUAElement
	{
		private string m_FieldDescription = "";
		private bool m_IsCompletelyDefined = true; 
		private string m_FieldName;

		private const string c_FieldDescriptionSubElement = "Description";
		private const string c_FieldAttributeDataType = "DataType";
		private const string c_FieldAttributeName = "Name";
		private const string c_FieldAttributeIsOptional = "IsOptional";
		private const string c_FieldAttributeArrayDimensions = "ArrayDimensions";

		/// <summary>
		/// Defaults to a single zero entry. It is written only for array or dynamic array fields,
		/// joined with commas, so {2,3} becomes "2,3".
		/// </summary>
		private uint[] m_ArrayDimensions = new uint[1]; //Array-Dimension for export.
		protected bool IsEnumeratedField { get; private set; }
		protected bool IsOptional { get; private set; }
		protected bool IsArray { get; private set; }
		protected bool IsDynamicArray { get; private set; }
		/// <summary>
		/// A value of -1 means no ValueRank attribute is written.
		/// </summary>
		private int m_ValueRank = -1;

		private AbstractOpcUATypeNode m_DataTypeNode;

		#region Construction

		public OpcUADataTypeDefinitionField(IStructureItem item) : this(false)
		{
			if (item is null)
				throw new System.ArgumentNullException(nameof(item));

			m_FieldName = item.GetName();

			// Items without a CTS data type cannot be mapped and abort the export with an
			// OpcException.
			if (!item.DataType.HasCtsDataType)
				throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);

			string dataTypeNodeIdLocal = item.GetDataTypeNodeIdLocal();
            if (OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(item, false))
            {
				dataTypeNodeIdLocal = CheckForTypeConversion(item, dataTypeNodeIdLocal);
			}
			
			// The as-cast leaves the node null when the id resolves to a non-type node, and a null
			// node means no DataType attribute.
			m_DataTypeNode = OpcUAKnownNodes.GetKnownNode(dataTypeNodeIdLocal) as AbstractOpcUATypeNode;
			if(item.DataType.IsArray)
			{
                m_ValueRank = item.GetValueRank();
				IsArray = true;
				m_ArrayDimensions = item.GetArrayDimensions();
			}


		}

		public OpcUADataTypeDefinitionField(string fieldName, string dataTypeNodeIdLocal, bool forceCheckForDataType, int valueRank, string description) : this(fieldName, dataTypeNodeIdLocal, forceCheckForDataType, valueRank, description, false)
		{
		}

		/// <summary>
		/// Used for dynamic arrays: a non-null child overrides the value rank and dimensions and
		/// turns on the ArrayDimensions output.
		/// </summary>
		public OpcUADataTypeDefinitionField(string fieldName, string dataTypeNodeIdLocal, bool forceCheckForDataType, int valueRank, string description, IStructureItem child) : this(fieldName, dataTypeNodeIdLocal, forceCheckForDataType, valueRank, description)
		{
			if (child != null)
            {
				m_ValueRank = child.GetValueRank();
				m_ArrayDimensions = child.GetArrayDimensions();
				IsDynamicArray = true;
			}
		}

		protected OpcUADataTypeDefinitionField(string fieldName, string dataTypeNodeIdLocal, bool forceCheckForDataType, int valueRank, string description, bool isEnumeratedField) : this(isEnumeratedField)
		{
			m_FieldName = fieldName;
			m_FieldDescription = description;

			// Without forceCheckForDataType the type node stays null, which suppresses both the
			// DataType attribute and the related-node export.
			if (forceCheckForDataType)
				m_DataTypeNode = OpcUAKnownNodes.GetKnownNode(dataTypeNodeIdLocal) as AbstractOpcUATypeNode;

			m_ValueRank = valueRank;
		}

		private OpcUADataTypeDefinitionField(bool isEnumeratedField) : base(OpcConstants.OpcUANodeTypes.Field, false, true) //Not a standard node
		{
			IsOptional = false;
			IsArray = false; //Array dimension not exported, but can be changed if needed.
			IsEnumeratedField = isEnumeratedField;
			ExportState = OpcConstants.ExportState.ToBeExported;
		}
		#endregion

		internal override void ExportRelatedNodes(XmlWriter xmlWriter)
		{
			if (xmlWriter == null)
				throw new System.ArgumentNullException(nameof(xmlWriter));
			// Enumerated fields carry no data type; for all other fields the referenced type node
			// is marked ToBeExported and exported here.
			if (!IsEnumeratedField && m_DataTypeNode != null)
			{
				//Export the CC-DataType if needed.
				m_DataTypeNode.ExportState = OpcConstants.ExportState.ToBeExported;
				m_DataTypeNode.Export(xmlWriter);
			}
		}

		#region Export Related
		protected override void ExportAttributes(XmlWriter xmlWriter)
		{
			if (m_DataTypeNode != null)
				xmlWriter.WriteAttributeString(c_FieldAttributeDataType, m_DataTypeNode.AliasNodeId);
					
			xmlWriter.WriteAttributeString(c_FieldAttributeName, m_FieldName);
			if (m_ValueRank != -1)
				xmlWriter.WriteAttributeString("ValueRank",m_ValueRank.ToString());
			if (IsOptional)
				xmlWriter.WriteAttributeString(c_FieldAttributeIsOptional, IsOptional.ToString());
			if(IsArray || IsDynamicArray)
            {
				string value = string.Join(",", m_ArrayDimensions);
				xmlWriter.WriteAttributeString(c_FieldAttributeArrayDimensions, value);
			}

			if (!m_IsCompletelyDefined)
			{
				string message = "ERROR: DataTypeName is undefined !";
				xmlWriter.WriteComment(message);
			}

		}

		protected override void ExportSubElements(XmlWriter xmlWriter)
		{
			if (!string.IsNullOrWhiteSpace(m_FieldDescription))
			{
				xmlWriter.WriteStartElement(c_FieldDescriptionSubElement);
				xmlWriter.WriteString(m_FieldDescription);
				xmlWriter.WriteEndElement();
			}
		}

		// This member overrides AbstractOpcUAElement.
		//set all of its internal nodes to the given export state.
		protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
		{ }

		internal override void CheckRelatedNodesExportState(XmlWriter xmlWriter) { }

		//This function identifies whenether or not a struct item needs a DataTypeConversion (in case of a dynamic type or array,..)
		private string CheckForTypeConversion(IStructureItem si, string type)
        {
			// Once one of these fixed names is found, recursive calls return it unchanged, so it
			// survives the remaining siblings.
			if (type == "LocalizedText" || type == "ByteString" || type == "Guid" || type == "DynamicArray")
				return type;

			uint h;

			if (OpcUAKnownNodes.m_IdentityService.IsLocalizedText(si, out h, true))
				type = "LocalizedText";
			else if (OpcUAKnownNodes.m_IdentityService.IsByteString(si, out h))
				type = "ByteString";
			else if (OpcUAKnownNodes.m_IdentityService.IsGuid(si, out h))
				type = "Guid";
			else if (OpcUAKnownNodes.m_IdentityService.IsDynamicArray(si, out h))
            {
				// A dynamic array takes the upper-cased real name of its second child's data type
				// and returns without visiting its children.
				type = si.Children[1].GetDataType().CtsDataType.RealName().ToUpper(CultureInfo.InvariantCulture);
				return type;
            }
			else
				type = "BaseDataType";

			// Each child can replace the result. For example, a struct matching nothing gets
			// BaseDataType; a ByteString child then yields ByteString, which later children keep.
			foreach (IStructureItem child in si.Children)
                type = CheckForTypeConversion(child, type);

			return type;
		}
		#endregion
	}
}
