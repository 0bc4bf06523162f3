/*
 * Writes one method argument as an Argument element. Its name is the element's value, and the data
 * type node id, value rank, array dimensions and description are fixed at construction. The class
 * supplies only the Argument element itself, through an override of the array element base type.
 * Every child is written in the value element's own prefix and namespace.
 */
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// One argument of a method (an entry of InputArguments or OutputArguments), written as an Argument in an
    /// ExtensionObject: &lt;uax:Argument&gt;&lt;uax:Name/&gt;&lt;uax:DataType&gt;&lt;uax:Identifier/&gt;&lt;/uax:DataType&gt;&lt;uax:ValueRank/&gt;
    /// &lt;uax:ArrayDimensions/&gt;&lt;uax:Description/&gt;&lt;/uax:Argument&gt;.
    /// </summary>
    internal class OpcUaVariableValueArgumentElement : AbstractOpcUaVariableValueArrayElement
    {
        private readonly string m_DataTypeNodeId;
        private readonly int m_ValueRank;
        private readonly uint[] m_ArrayDimensions;
        private readonly string m_Description;

        /// <param name="name">The argument's name; it is the element's value.</param>
        /// <param name="dataTypeNodeId">The full node id of the argument's data type.</param>
        internal OpcUaVariableValueArgumentElement(string name, string dataTypeNodeId, int valueRank, uint[] arrayDimensions, string description)
            : base(OpcConstants.UAStandard.Nodes.DefaultXmlOfArgumentType.ToString(), name)
        {
            // The fields are stored as given, without checks. A null data type id still writes
            // Identifier, only with no text, since XmlWriter writes no content for a null string.
            m_DataTypeNodeId = dataTypeNodeId;
            m_ValueRank = valueRank;
            m_ArrayDimensions = arrayDimensions;
            m_Description = description;
        }

        protected override void ExportSubElementBody_ArrayElementValue(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, "Argument", ValueSubElementTypeUri);
            xmlWriter.WriteElementString(ValueSubElementTypePrefix, "Name", ValueSubElementTypeUri, Value);
            // The node id is not written as the text of DataType but inside an Identifier child.
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, "DataType", ValueSubElementTypeUri);
            xmlWriter.WriteElementString(ValueSubElementTypePrefix, "Identifier", ValueSubElementTypeUri, m_DataTypeNodeId);
            xmlWriter.WriteEndElement();
            // The invariant culture keeps the rank in plain digits, e.g. a scalar's -1 as "-1",
            // whatever the current culture is.
            xmlWriter.WriteElementString(ValueSubElementTypePrefix, "ValueRank", ValueSubElementTypeUri, m_ValueRank.ToString(CultureInfo.InvariantCulture));
            // ArrayDimensions is always written. A null array leaves it empty, and {2, 3} gives
            // two UInt32 children, 2 and 3.
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, "ArrayDimensions", ValueSubElementTypeUri);
            if (m_ArrayDimensions != null)
            {
                foreach (uint dimension in m_ArrayDimensions)
                {
                    xmlWriter.WriteElementString(ValueSubElementTypePrefix, "UInt32", ValueSubElementTypeUri, dimension.ToString(CultureInfo.InvariantCulture));
                }
            }
            xmlWriter.WriteEndElement();
            // Description is always written. Text goes inside only for a non-empty description, so
            // null and "" both give an empty Description.
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, "Description", ValueSubElementTypeUri);
            if (!string.IsNullOrEmpty(m_Description))
            {
                xmlWriter.WriteElementString(ValueSubElementTypePrefix, "Text", ValueSubElementTypeUri, m_Description);
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
    }
}
