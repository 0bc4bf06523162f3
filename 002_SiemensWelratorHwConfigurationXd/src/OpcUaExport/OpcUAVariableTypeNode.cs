using System;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Defines a custom variable-type for usage of variable instances.
    ///
    /// This type is explicitly used for custom hardware overrides in the device-profiles.
    ///
    /// It is mainly used for DAP Item or SubModule-Item Types Structures.
    /// </summary>
    internal class OpcUAVariableTypeNode : AbstractOpcUATypeNode
    {
        /// <summary>
        /// The datatype that is used for the value that this variable represents
        /// </summary>
        private AbstractOpcUANode m_DataTypeNode;

        private Int32 ValueRank { get; set; }

        private uint[] ArrayDimensions { get; set; }

        public OpcUAVariableTypeNode(string name, string displayName, string nameSpaceIndex, uint numNodeId, string dataTypeNodeId, string description = "",
                                        Int32 valueRank = -1, uint[] dimensions = null, bool isStandardNode = false, bool isAbstract = false, bool isCompletelyDefined = true) :
            base(OpcConstants.OpcUANodeTypes.UAVariableType, name, displayName, nameSpaceIndex, numNodeId, description, isStandardNode, isAbstract)
        {
            // Any kind of known node is accepted here, while OpcUAVariableNode requires a type
            // node. An unknown id throws.
            m_DataTypeNode = OpcUAKnownNodes.GetKnownNode(dataTypeNodeId);
            if (m_DataTypeNode == null)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            ValueRank = valueRank;
            ArrayDimensions = dimensions;

            IsCompletelyDefined = isCompletelyDefined;
        }

        /// <summary>
        /// This function enable the known node to change
        /// the ExportState of its related Nodes, when the
        /// own ExportState is changed.
        ///
        /// For example: The VariableType needs its Datatype to be exported as well
        /// in order to function properly, Thus it is set to the variable type as well.
        /// </summary>
        /// <param name="newExportState">New NodeState of Node</param>
        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            base.SetExportStateOfRelatedNodes(newExportState);

            // A standard variable type does not pass the state on to its data type.
            if (!IsStandardNode)
            {
                m_DataTypeNode.ExportState = newExportState;
            }
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            base.ExportAttributes(xmlWriter);

            // NodeId is written here, not the alias id that OpcUAVariableNode uses.
            xmlWriter.WriteAttributeString("DataType", m_DataTypeNode.NodeId);

            // A rank of -1 means scalar, and the attribute is left out.
            if (ValueRank != -1)
            {
                xmlWriter.WriteAttributeString("ValueRank", ValueRank.ToString());
            }

            if (ArrayDimensions != null)
            {
                // Dimensions are joined with commas, so {3,4,5} becomes "3,4,5".
                var dimensionList = string.Join(",", ArrayDimensions);
                xmlWriter.WriteAttributeString("ArrayDimensions", dimensionList);
            }
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            base.ExportRelatedNodes(xmlWriter);

            m_DataTypeNode.Export(xmlWriter);
        }
    }
}
