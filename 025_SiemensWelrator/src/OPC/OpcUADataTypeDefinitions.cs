/*
 * Collects the fields of a structured data type's definition and exports them as one element named
 * after the parent's BrowseName. Fields are added by explicit name and type, by enumeration value,
 * or from a structure item. For structure items, complex items are turned into fixed OPC UA types
 * and arrays of complex elements are dropped. Export first sends out each field's referenced type
 * nodes, then writes the fields as sub-elements in the order they were added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System;
using System.Globalization;
using Siemens.Automation.DomainServices.StructureProvider;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.OPC
{
	internal class OpcUADataTypeDefinitions : AbstractOpcUAElement
	{
		#region Fields
		private const string c_DefinitionAttributeName = "Name";
		private IList<OpcUADataTypeDefinitionField> m_Definitions;
		private string m_DefinitionName;
		private OpcUAStructuredDataTypeNode m_ParentDataTypeNode;

		private IList<OpcUADataTypeDefinitionField> Definitions { get => m_Definitions;}
		#endregion

		#region Properties
		protected override bool CanExport
		{
			get
			{
				// Exportable when at least one field exists or, with no fields, when the parent
				// type is marked completely defined.
				return (Definitions != null && Definitions.Count > 0) || m_ParentDataTypeNode.IsCompletelyDefined;
			}
		}

		public bool HasFields
		{
			get {return m_Definitions != null && m_Definitions.Count > 0;}
		}
		#endregion

		#region Construction
		public OpcUADataTypeDefinitions(OpcUAStructuredDataTypeNode parentDataTypeNode, bool parentIsStandardNode) : base(OpcConstants.OpcUANodeTypes.Definition, parentIsStandardNode, true)
		{
			if (parentDataTypeNode == null)
				throw new System.ArgumentNullException(nameof(parentDataTypeNode));

			m_ParentDataTypeNode = parentDataTypeNode;
			m_DefinitionName = parentDataTypeNode.BrowseName;
			m_Definitions = new List<OpcUADataTypeDefinitionField>();
		}
		#endregion

		// This member overrides AbstractOpcUAElement.
		protected override void LogExportFailedErrorIfNeeded(XmlWriter xmlWriter)
		{
			// This override writes the error as an XML comment and logs it to the collector
			// without any further condition.
			string errorHeader = "ERROR";
			string message = "Definitions: \"" + m_DefinitionName + "\"  are needed to be collected and exported!";
			xmlWriter.WriteComment(errorHeader + ": " + message);
			OpcXmlExporterErrorCollector.LogError(errorHeader, message);
		}

		#region Export
		protected override void ExportAttributes(XmlWriter xmlWriter)
		{
			xmlWriter.WriteAttributeString(c_DefinitionAttributeName, m_DefinitionName);
		}

		internal override void ExportRelatedNodes(XmlWriter xmlWriter)
		{
			foreach (var item in m_Definitions)
			{
				item.ExportRelatedNodes(xmlWriter); //Export related Nodes to be writen in the alias section (Better visibility, but not mandatory)
			}
		}

		protected override void ExportSubElements(XmlWriter xmlWriter)
		{
			foreach (var item in Definitions)
				item.Export(xmlWriter);
		}

		// This member overrides AbstractOpcUAElement.
		//set all of its internal nodes to the given export state.
		protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
		{}

		internal override void CheckRelatedNodesExportState(XmlWriter xmlWriter) {}
		#endregion

		public void AddField(string childDisplayName, string childDataTypeNodeIdLocal, int childValueRank = -1, string description = "")
		{
			// For non-standard parents, the combined name (the prefixed parent display name, an
			// underscore and the child name) must be a member of the Types enum; otherwise an
			// ArgumentException is thrown before any field is added.
			if (!IsStandardNode) //ClassName_ChildName => check conformance
			{
				string instanceName = m_ParentDataTypeNode.DisplayName.WithVariablePrefix() + "_" + childDisplayName;
				if (!Enum.IsDefined(typeof(OpcConstants.SiemensStandard.Types), instanceName))
					throw new System.ArgumentException("There is no child of the VariableType for the Definition field (" + instanceName + ")  corresponding to the given display name (" + childDisplayName + ")!");
			}

			// forceCheckForDataType is true here, so the child's type node is resolved from the
			// known nodes.
			AddField(new OpcUADataTypeDefinitionField(childDisplayName, childDataTypeNodeIdLocal, true, childValueRank, description));
		}

		//Adds a field from IStructureItem, DataType is calculated from composition.
		public void AddField(IStructureItem si)
		{
			// Items failing the children condition are skipped without notice.
			if (!si.CheckChildrenCondition())
				return;

            if (OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(si, false))
            {
                OpcUADataTypeDefinitionField field = ConvertComplextTypeDefinitionField(si);
				if (field != null)
					AddField(field);
				// Returns even when the conversion yields null, so no plain field is built for a
				// complex item.
				return;
            }
			else if (si.DataType.IsArray) //if Duets, we need to explicitly remap the inner type to a variant at "AddField" Level
			{
				// An array whose first element is itself a complex type is dropped and gets no
				// field.
				if (OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(si.Children[0], false))
				{
					return;
				}
			}
			
			AddField(new OpcUADataTypeDefinitionField(si));
			
		}

		public void AddFieldEnumValue(string fieldName, string value, string description = "")
		{
            AddField(new OpcUaDataTypeDefinitionFieldEnumValue(fieldName, value, description));
        }

		private void AddField(OpcUADataTypeDefinitionField dataTypeDefinitionField)
        {
			// Null fields, as returned by the converter for an unmatched dynamic array, are
			// ignored.
			if (dataTypeDefinitionField == null)
				return;
			Definitions.Add(dataTypeDefinitionField);
		}

		/// <summary>
		/// This function converts Struct, which match a specific pattern we expect to find, into their exported version. For example: 
		/// <sct 12345>
		///   <variant/>
		///   <EndOfSctElement/>
		/// </sct>
		/// would be converted to 
		///   <DataTypeDefinitionField Name="12345" DataType="BaseDataType" ValueRank="-1" />  to be later exported.
		/// </summary>
		/// <param name="si"></param>
		private OpcUADataTypeDefinitionField ConvertComplextTypeDefinitionField(IStructureItem si)
		{
			string localizedText = "LocalizedText";
			string byteString = "ByteString";
			string guid = "Guid";
			string baseDataType = "BaseDataType";
			uint h;
			// The checks run in a fixed order: LocalizedText, then ByteString, Guid and dynamic
			// array. An item matching several predicates takes the first match.
			if (OpcUAKnownNodes.m_IdentityService.IsLocalizedText(si, out h, true))
				return new OpcUADataTypeDefinitionField(si.GetName(), localizedText, true, si.GetValueRank(), "");
			else if (OpcUAKnownNodes.m_IdentityService.IsByteString(si, out h))
				return new OpcUADataTypeDefinitionField(si.GetName(), byteString, true, si.GetValueRank(), "");
			else if (OpcUAKnownNodes.m_IdentityService.IsGuid(si, out h))
				return new OpcUADataTypeDefinitionField(si.GetName(), guid, true, si.GetValueRank(), "");
			else if (OpcUAKnownNodes.m_IdentityService.IsDynamicArray(si, out h))
			{
				// An array of dynamic arrays takes its type from the second child of its first
				// element. A single dynamic array needs at least two children and passes the
				// second one as the child carrying rank and dimensions.
				if (si.DataType.IsArray)
					return new OpcUADataTypeDefinitionField(si.GetName(), si.Children[0].Children[1]?.GetDataType().CtsDataType.RealName().ToUpper(CultureInfo.InvariantCulture), true, si.GetValueRank(), "");
				else if (si.Children != null && si.Children.Count >= 2)
					return new OpcUADataTypeDefinitionField(si.GetName(), si.Children[1]?.GetDataType().CtsDataType.RealName().ToUpper(CultureInfo.InvariantCulture), true, si.GetValueRank(), "", si.Children[1]);
			}
			else //All other types only contribute their ValueRank
				return new OpcUADataTypeDefinitionField(si.GetName(), baseDataType, true, si.GetValueRank(), "");

			// Reached only for a dynamic array matching neither shape.
			return null;
		}
	}
}
