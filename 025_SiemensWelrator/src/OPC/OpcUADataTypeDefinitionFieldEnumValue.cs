/*
 * An enumeration entry field: it has no data type, no value rank and no related nodes, and adds a
 * Value attribute after the base Name attribute.
 */
using System.Xml;

namespace Siemens.Welrator.OPC
{
	internal class OpcUaDataTypeDefinitionFieldEnumValue : OpcUADataTypeDefinitionField
	{
		#region Fields
		private const string c_FieldAttributeValue = "Value";
		private readonly string m_FieldValue = "";
		#endregion

		#region Construction
		/// <summary>
		/// isEnumeratedField is true and forceCheck is false, so the base writes no DataType
		/// attribute.
		/// </summary>
		public OpcUaDataTypeDefinitionFieldEnumValue(string fieldName, string value, string description = "") : base(fieldName, "", false, -1, description, true)
		{
			m_FieldValue = value;
		}
		#endregion

		#region Export
		protected override void ExportAttributes(XmlWriter xmlWriter)
		{
			base.ExportAttributes(xmlWriter);
			xmlWriter.WriteAttributeString(c_FieldAttributeValue, m_FieldValue);
		}

		// This member overrides OpcUADataTypeDefinitionField.
		internal override void ExportRelatedNodes(XmlWriter xmlWriter)
		{}
		#endregion
	}
}
