namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	using System.Xml;

	/// <summary>
	/// Class to store the data of an enum value when creating
	/// the authoring data in form in OPC UA Export.
	/// </summary>
	internal class OpcUaDataTypeDefinitionFieldEnumValue : OpcUADataTypeDefinitionField
	{
		private string m_FieldValue = "";
		private const string c_FieldAttributeValue = "Value";

		public OpcUaDataTypeDefinitionFieldEnumValue(string fieldName, string value, string description = "")
										: base(fieldName, "", false, -1, description)
		{
			// Enum fields carry a literal value instead of a data type node, so the base is given
			// an empty node id without lookup and value rank -1, which keeps DataType and
			// ValueRank attributes off the element.
			m_FieldValue = value;
			// Marking the field as enumerated makes ExportRelatedNodes skip it, since there is no
			// data type node to export first.
			IsEnumeratedField = true;
			IsOptional = false;
		}

		/// <summary>
		/// This method create the attributes of the given dataTypeDefinition fields.
		/// </summary>
		/// <param name="xmlWriter">returns the XmlWriter with the export result added.</param>
		protected override void ExportRelatedAttributes(XmlWriter xmlWriter)
		{
			base.ExportRelatedAttributes(xmlWriter);
			// Written after the base attributes, so the element reads Name then Value, e.g.
			// Name="Off" Value="0".
			xmlWriter.WriteAttributeString(c_FieldAttributeValue, m_FieldValue);
		}
	}
}
