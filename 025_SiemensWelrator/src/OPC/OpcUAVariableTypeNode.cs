/*
 * Models a variable type tied to one known data type node, which is looked up when the variable
 * type is built. On export it writes that type's alias as its DataType and, through
 * ExportRelatedNodes, writes the data type node too, so the two travel together.
 */
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// An OPC UA variable type: the type of the variables of one data type (a known node).
    /// </summary>
    internal class OpcUAVariableTypeNode : AbstractOpcUATypeNode
    {
        private readonly AbstractOpcUANode m_DataTypeNode;

        /// <summary>
        /// The data type must be a known node (GetKnownNode throws otherwise).
        /// </summary>
        public OpcUAVariableTypeNode(IOpcUANodeIdAttribute nodeIdAttribute, string dataTypeNodeId, bool isCompletelyDefined = true, IOpcUADescriptionProvider descriptionProvider = null,
            int valueRank = OpcConstants.DefaultValueRank, bool isStandardNode = false, bool isAbstract = false)
            : base(OpcConstants.OpcUANodeTypes.UAVariableType, nodeIdAttribute, descriptionProvider, isStandardNode, isAbstract)
        {
            m_DataTypeNode = OpcUAKnownNodes.GetKnownNode(dataTypeNodeId);
            ValueRank = valueRank;
            // IsCompletelyDefined defaults to true here, unlike structured data types, which set
            // it from isStandardNode.
            IsCompletelyDefined = isCompletelyDefined;
        }

        private int ValueRank { get; }

        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            base.SetExportStateOfRelatedNodes(newExportState);
            // A standard variable type keeps its data type's state, as the type is taken from the
            // standard; other variable types pull the data type into the same export state.
            if (!IsStandardNode)
            {
                m_DataTypeNode.ExportState = newExportState;
            }
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            base.ExportAttributes(xmlWriter);
            xmlWriter.WriteAttributeString("DataType", m_DataTypeNode.AliasNodeId);
            // The default rank is left out, so a caller that passes OpcConstants.DefaultValueRank
            // gets no ValueRank attribute.
            if (ValueRank != OpcConstants.DefaultValueRank)
            {
                xmlWriter.WriteAttributeString(OpcConstants.OpcArray.ValueRank, ValueRank.ToString(CultureInfo.InvariantCulture));
            }
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            base.ExportRelatedNodes(xmlWriter);
            m_DataTypeNode.Export(xmlWriter);
        }
    }
}
