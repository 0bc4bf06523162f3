using System;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Class used for defining OPCUA variables.
    /// </summary>
    internal class OpcUAVariableNode : AbstractOpcUAInstanceNode
    {
        /// <summary>
        /// Specifies what accesslevel this node is defined to
        /// </summary>
        private OpcConstants.VariableAccessLevel AccessLevel { get; set; }

        private AbstractOpcUATypeNode m_DataTypeNode;

        /// <summary>
        /// The Value of this variable.
        /// </summary>
        internal OpcUAVariableValue Value { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <param name="nameSpaceIndex"></param>
        /// <param name="alternateNameSpaceIndex"></param>
        /// <param name="numNodeId"></param>
        /// <param name="dataTypeNodeId"></param>
        /// <param name="parentNodeIdLocal"></param>
        /// <param name="description"></param>
        /// <param name="accesslevel"></param>
        /// <param name="valueRank">Value for value rank. Specifying -1 will omit the corresponding attribute during export.</param>
        /// <param name="dimensions">Value for array dimensions. Specifying null will omit the corresponding attribute during export.</param>
        /// <param name="isStandardNode"></param>
        public OpcUAVariableNode(string name, string displayName, string nameSpaceIndex, string alternateNameSpaceIndex, uint numNodeId, string dataTypeNodeId,
                                string parentNodeIdLocal, string description = "", OpcConstants.VariableAccessLevel accesslevel = OpcConstants.VariableAccessLevel.ReadOnly,
                                Int32 valueRank = -1, uint[] dimensions = null, bool isStandardNode = false) :
            base(OpcConstants.OpcUANodeTypes.UAVariable, name, displayName, nameSpaceIndex, alternateNameSpaceIndex, numNodeId, parentNodeIdLocal, description, isStandardNode)
        {
            // The data type must be a known node of a type kind. If it is unknown or of another
            // kind, construction fails with an export error.
            m_DataTypeNode = OpcUAKnownNodes.GetKnownNode(dataTypeNodeId) as AbstractOpcUATypeNode;
            if (m_DataTypeNode == null)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            AccessLevel = accesslevel;
            // The value holds the data type, value rank and dimensions. It writes them later as
            // attributes of the variable.
            Value = new OpcUAVariableValue(m_DataTypeNode, valueRank, dimensions);
        }

        /// <summary>
        /// When this property is set to true all Variables that have read-only
        /// access-level are omitted and not exported in case that OPCSettings.OnlyConfigured
        /// is set to true.
        /// </summary>
        protected override bool NeedExport
        {
            get
            {
                // Read-only variables are left out only while OPCSettings.OnlyConfigured is set.
                if (AccessLevel == OpcConstants.VariableAccessLevel.ReadOnly && OPCSettings.OnlyConfigured)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The Attributes of a variable describe the
        /// datatype, access-level and value-rank and dimension
        /// of this Variable.
        /// </summary>
        /// <param name="xmlWriter">Used xml writer</param>
        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            base.ExportAttributes(xmlWriter);

            // The data type is written by its alias id, which relies on that type having an alias.
            xmlWriter.WriteAttributeString("DataType", m_DataTypeNode.AliasNodeId);   // if a variable is written the alias is used for value referencing
            // The access level is written as the numeric value of the enum.
            xmlWriter.WriteAttributeString("AccessLevel", ((ushort)AccessLevel).ToString());
            Value.ExportRelatedAttributes(xmlWriter);  // if a variable is given an optional valuerank and - arraydimension is written
        }

        /// <summary>
        /// This function triggers the Export method of all related Nodes
        /// of this Node, so that they are exported with it.
        /// 
        /// For example: The Variable itself is also a node. It might contain
        /// a value that is using a datatype. That datatype is required during
        /// the export of this variable and needs to be exported as well.
        /// </summary>
        /// <param name="xmlWriter"></param>
        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            base.ExportRelatedNodes(xmlWriter);

            // The data type node is exported after the variable's own related nodes.
            m_DataTypeNode.Export(xmlWriter);
        }

        /// <summary>
        /// This function triggers the export of subelements for the
        /// variable.
        ///
        /// Those subelements are mainly used to describe the value of
        /// this variable at the moment if is exported.
        /// </summary>
        /// <param name="xmlWriter">XMLWriter that is writing atm</param>
        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            base.ExportSubElements(xmlWriter);

            Value.Export(xmlWriter);
        }

        /// <summary>
        /// This function enable the known node to change
        /// the ExportState of its related Nodes, when the
        /// own ExportState is changed.
        /// </summary>
        /// <param name="newExportState">New NodeState of Node</param>
        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            // NOTE: Order is not random and the standard-export-order might
            // change that order due to changes in the standard.
            // Hence we make sure the references are set and exported in any case.
            base.SetExportStateOfRelatedNodes(newExportState);

            // Standard-Datatypes don't need any export
            // since we referece them to the standard when using the
            // standard-datatypes instead and do not export them ourself.
            if (IsStandardNode)
            {
                // Standard variables leave the state of their data type unchanged, because that
                // type is resolved in the standard namespace.
                return;
            }

            if (m_DataTypeNode != null)
            {
                m_DataTypeNode.ExportState = newExportState;
            }
        }
    }
}
