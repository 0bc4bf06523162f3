using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// An OPC UA variable: a data type (a known type node), an access level, and a value with its rank and dimensions.
    /// </summary>
    internal class OpcUAVariableNode : AbstractOpcUAInstanceNode
    {
        private readonly AbstractOpcUATypeNode m_DataTypeNode;

        /// <summary>
        /// The data type must be a known type node (GetKnownNode throws otherwise).
        /// </summary>
        /// <param name="valueRank">-1 leaves the value rank out.</param>
        /// <param name="dimensions">null leaves the array dimensions out.</param>
        public OpcUAVariableNode(IOpcUANodeIdAttribute nodeIdAttribute, string dataTypeNodeId, string parentNodeIdLocal,
            OpcConstants.VariableAccessLevel accessLevel = OpcConstants.VariableAccessLevel.ReadOnly, IOpcUADescriptionProvider descriptionProvider = null,
            int valueRank = OpcConstants.DefaultValueRank, uint[] dimensions = null, bool isStandardNode = false)
            : base(OpcConstants.OpcUANodeTypes.UAVariable, nodeIdAttribute, parentNodeIdLocal, descriptionProvider, isStandardNode)
        {
            m_DataTypeNode = OpcUAKnownNodes.GetKnownNode(dataTypeNodeId) as AbstractOpcUATypeNode;
            if (m_DataTypeNode == null)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }
            AccessLevel = accessLevel;
            Value = new OpcUAVariableValue(m_DataTypeNode, valueRank, dimensions);
        }

        internal OpcConstants.VariableAccessLevel AccessLevel { get; }

        internal OpcUAVariableValue Value { get; }

        /// <summary>
        /// The data type, where it is a data type node (and not, e.g., a variable type).
        /// </summary>
        internal OpcUADataTypeNode GetDataTypeNode()
        {
            return m_DataTypeNode as OpcUADataTypeNode;
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            base.ExportAttributes(xmlWriter);
            // The data type goes by its alias.
            xmlWriter.WriteAttributeString("DataType", m_DataTypeNode.AliasNodeId);
            xmlWriter.WriteAttributeString("AccessLevel", ((ushort)AccessLevel).ToString(CultureInfo.InvariantCulture));
            Value.ExportRelatedAttributes(xmlWriter);
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            base.ExportRelatedNodes(xmlWriter);
            m_DataTypeNode.Export(xmlWriter);
        }

        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            base.ExportSubElements(xmlWriter);
            Value.Export(xmlWriter);
        }

        /// <summary>
        /// A standard variable keeps its data type's state: the type is taken from the standard.
        /// </summary>
        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            base.SetExportStateOfRelatedNodes(newExportState);
            if (!IsStandardNode)
            {
                m_DataTypeNode.ExportState = newExportState;
            }
        }
    }
}
