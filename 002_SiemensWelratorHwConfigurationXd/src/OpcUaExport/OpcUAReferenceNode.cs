using System;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Represents an OPCUA node of type"Reference"
    /// 
    /// Used for defining Type-Hierarchies or relations between
    /// OPCUA elements.
    /// 
    /// In the context of HW-Config we mainly use it for defining the
    /// Type-Hierarchy the opcua-elements we are representing must have.
    /// 
    /// A referencenode consists of a Definition where it points to a referred node
    /// and describes the relationship between those two nodes.
    /// </summary>
    internal class OpcUAReferenceNode : AbstractOpcUANodeBase
    {
        private OpcUAReferenceTypeNode m_ReferenceTypeNode;
        private AbstractOpcUANode m_ReferredNode;

        /// <summary>
        /// This returns the local id of the reference type, which GetBaseOpcType compares with the
        /// name of the HasSubtype enum value.
        /// </summary>
        public string ReferenceType
        {
            get
            {
                return m_ReferenceTypeNode.NodeIdLocal;
            }
        }

        public AbstractOpcUANode ReferredNode
        {
            get
            {
                return m_ReferredNode;
            }
        }

        /// <summary>
        /// This function enable the KnownNode to change
        /// the ExportState of its related Nodes, when the
        /// own ExportState is changed.
        /// 
        /// The Reference contains a linked Type that is needed to be exported,
        /// when the Reference itself is exported.
        /// </summary>
        /// <param name="newExportState">New NodeState of Node</param>
        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            // The referred node and the reference type both take the new state, so a reference
            // never gets exported without its target and its type.
            m_ReferredNode.ExportState = newExportState;
            m_ReferenceTypeNode.ExportState = newExportState;
        }

        /// <summary>
        /// By Calling this constructor the given OpcConstants.UAStandard value
        /// is used for identifying the node that is referred.
        /// </summary>
        /// <param name="referredNodeId">Reference to node description</param>
        /// <param name="referenceType">Reference Type</param>
        /// <param name="isForward">
        /// Optional: Is the only parameter that is only needed when the referenceType
        /// is a symmetric type. This parameter is useful to find the referred node in the target namespace.
        ///
        /// In case of symmetric Types the Parameter need to be true,
        /// if the referredNodeId needs to be resolved in the namespace of
        /// the standard reference (e.g. UA-Namespace-0)
        ///
        /// When it is set to false the ID is resolved in the namespace
        /// that is using this reference.
        ///
        /// For example: Setting this to false, is usually used when referencing a variable,
        /// because we want to create an instance of the variable that is defined in the
        /// standard inside our custom HW-Instance-Type
        /// 
        /// In case it is not a symmetric type, the parameter is ignored and can simply be left out.
        /// </param>
        public OpcUAReferenceNode(OpcConstants.UAStandard.References referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
            // nothing to do hear
        }

        /// <summary>
        /// By Calling this constructor the given OpcConstants.UAStandard value
        /// is used for identifying the node that is referred.
        /// </summary>
        /// <param name="referredNodeId">Reference to node description</param>
        /// <param name="referenceType">Reference Type</param>
        /// <param name="isForward">
        /// Optional: Is the only parameter that is only needed when the referenceType
        /// is a symmetric type. This parameter is useful to find the referred node in the target namespace.
        ///
        /// In case of symmetric Types the Parameter need to be true,
        /// if the referredNodeId needs to be resolved in the namespace of
        /// the standard reference (e.g. UA-Namespace-0)
        ///
        /// When it is set to false the ID is resolved in the namespace
        /// that is using this reference.
        ///
        /// For example: Setting this to false, is usually used when referencing a variable,
        /// because we want to create an instance of the variable that is defined in the
        /// standard inside our custom HW-Instance-Type
        /// 
        /// In case it is not a symmetric type, the parameter is ignored and can simply be left out.
        /// </param>
        public OpcUAReferenceNode(OpcConstants.UAStandard.Types referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
            // nothing to do hear
        }

        /// <summary>
        /// By Calling this constructor the given OpcConstants.UAStandard value
        /// is used for identifying the node that is referred.
        /// </summary>
        /// <param name="referredNodeId">Reference to node description</param>
        /// <param name="referenceType">Reference Type</param>
        /// <param name="isForward">
        /// Optional: Is the only parameter that is only needed when the referenceType
        /// is a symmetric type. This parameter is useful to find the referred node in the target namespace.
        ///
        /// In case of symmetric Types the Parameter need to be true,
        /// if the referredNodeId needs to be resolved in the namespace of
        /// the standard reference (e.g. UA-Namespace-0)
        ///
        /// When it is set to false the ID is resolved in the namespace
        /// that is using this reference.
        ///
        /// For example: Setting this to false, is usually used when referencing a variable,
        /// because we want to create an instance of the variable that is defined in the
        /// standard inside our custom HW-Instance-Type
        /// 
        /// In case it is not a symmetric type, the parameter is ignored and can simply be left out.
        /// </param>
        public OpcUAReferenceNode(OpcConstants.UAStandard.Nodes referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
            // nothing to do hear
        }

        /// <summary>
        /// By Calling this constructor the given OpcConstants.UAStandard value
        /// is used for identifying the node that is referred.
        /// </summary>
        /// <param name="referredNodeId">Reference to node description</param>
        /// <param name="referenceType">Reference Type</param>
        /// <param name="isForward">
        /// Optional: Is the only parameter that is only needed when the referenceType
        /// is a symmetric type. This parameter is useful to find the referred node in the target namespace.
        ///
        /// In case of symmetric Types the Parameter need to be true,
        /// if the referredNodeId needs to be resolved in the namespace of
        /// the standard reference (e.g. UA-Namespace-0)
        ///
        /// When it is set to false the ID is resolved in the namespace
        /// that is using this reference.
        ///
        /// For example: Setting this to false, is usually used when referencing a variable,
        /// because we want to create an instance of the variable that is defined in the
        /// standard inside our custom HW-Instance-Type
        /// 
        /// In case it is not a symmetric type, the parameter is ignored and can simply be left out.
        /// </param>
        public OpcUAReferenceNode(OpcConstants.SiemensStandard.References referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
            // nothing to do hear
        }

        /// <summary>
        /// By Calling this constructor the given OpcConstants.UAStandard value
        /// is used for identifying the node that is referred.
        /// </summary>
        /// <param name="referredNodeId">Reference to node description</param>
        /// <param name="referenceType">Reference Type</param>
        /// <param name="isForward">
        /// Optional: Is the only parameter that is only needed when the referenceType
        /// is a symmetric type. This parameter is useful to find the referred node in the target namespace.
        ///
        /// In case of symmetric Types the Parameter need to be true,
        /// if the referredNodeId needs to be resolved in the namespace of
        /// the standard reference (e.g. UA-Namespace-0)
        ///
        /// When it is set to false the ID is resolved in the namespace
        /// that is using this reference.
        ///
        /// For example: Setting this to false, is usually used when referencing a variable,
        /// because we want to create an instance of the variable that is defined in the
        /// standard inside our custom HW-Instance-Type
        /// 
        /// In case it is not a symmetric type, the parameter is ignored and can simply be left out.
        /// </param>
        public OpcUAReferenceNode(OpcConstants.SiemensStandard.Types referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
            // nothing to do hear
        }

        /// <summary>
        /// By Calling this constructor the given OpcConstants.UAStandard value
        /// is used for identifying the node that is referred.
        /// </summary>
        /// <param name="referredNodeId">Reference to node description</param>
        /// <param name="referenceType">Reference Type</param>
        /// <param name="isForward">
        /// Optional: Is the only parameter that is only needed when the referenceType
        /// is a symmetric type. This parameter is useful to find the referred node in the target namespace.
        ///
        /// In case of symmetric Types the Parameter need to be true,
        /// if the referredNodeId needs to be resolved in the namespace of
        /// the standard reference (e.g. UA-Namespace-0)
        ///
        /// When it is set to false the ID is resolved in the namespace
        /// that is using this reference.
        ///
        /// For example: Setting this to false, is usually used when referencing a variable,
        /// because we want to create an instance of the variable that is defined in the
        /// standard inside our custom HW-Instance-Type
        /// 
        /// In case it is not a symmetric type, the parameter is ignored and can simply be left out.
        /// </param>
        public OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
            // nothing to do hear
        }

        /// <summary>
        /// By Calling this constructor the given OpcConstants.UAStandard value
        /// is used for identifying the node that is referred.
        /// </summary>
        /// <param name="referredNodeId">Reference to node description</param>
        /// <param name="referenceType">Reference Type</param>
        /// <param name="isForward">
        /// Optional: Is the only parameter that is only needed when the referenceType
        /// is a symmetric type. This parameter is useful to find the referred node in the target namespace.
        ///
        /// In case of symmetric Types the Parameter need to be true,
        /// if the referredNodeId needs to be resolved in the namespace of
        /// the standard reference (e.g. UA-Namespace-0)
        ///
        /// When it is set to false the ID is resolved in the namespace
        /// that is using this reference.
        ///
        /// For example: Setting this to false, is usually used when referencing a variable,
        /// because we want to create an instance of the variable that is defined in the
        /// standard inside our custom HW-Instance-Type
        /// 
        /// In case it is not a symmetric type, the parameter is ignored and can simply be left out.
        /// </param>
        public OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes referredNodeId, OpcConstants.SiemensStandard.References referenceType, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
            // nothing to do hear
        }

        private bool m_IsForward = true;

        /// <summary>
        /// By Using this constructor, strings are used to identify the nodes that are referred and
        /// the ReferenceType that is used to identify their relationship between each other.
        /// </summary>
        /// <param name="referredNodeId">Reference to node description</param>
        /// <param name="referenceTypeName">Reference Type</param>
        /// <param name="isForward">
        /// Optional: Is the only parameter that is only needed when the referenceType
        /// is a symmetric type. This parameter is useful to find the referred node in the target namespace.
        ///
        /// In case of symmetric Types the Parameter need to be true,
        /// if the referredNodeId needs to be resolved in the namespace of
        /// the standard reference (e.g. UA-Namespace-0)
        ///
        /// When it is set to false the ID is resolved in the namespace
        /// that is using this reference.
        ///
        /// For example: Setting this to false, is usually used when referencing a variable,
        /// because we want to create an instance of the variable that is defined in the
        /// standard inside our custom HW-Instance-Type
        /// 
        /// In case it is not a symmetric type, the parameter is ignored and can simply be left out.
        /// </param>
        public OpcUAReferenceNode(string referredNodeId, string referenceTypeName, bool isForward = true)
            : base(OpcConstants.OpcUANodeTypes.Reference, false, true)
        {
            if (string.IsNullOrEmpty(referredNodeId))
            {
                throw new ArgumentException("The argument must not be null or empty!", "referredNodeId");
            }

            if (string.IsNullOrEmpty(referenceTypeName))
            {
                throw new ArgumentException("The argument must not be null or empty!", "referenceTypeName");
            }

            // Both ids must already be registered as known nodes. The cast to
            // OpcUAReferenceTypeNode gives null when the name resolves to another kind of node,
            // and the Symmetric check then throws.
            m_ReferredNode = OpcUAKnownNodes.GetKnownNode(referredNodeId);
            m_ReferenceTypeNode = OpcUAKnownNodes.GetKnownNode(referenceTypeName) as OpcUAReferenceTypeNode;

            // IsForward is kept only for symmetric reference types. For all other types
            // m_IsForward stays true, whatever the caller passed.
            if (m_ReferenceTypeNode.Symmetric)
            {
                m_IsForward = isForward;
            }
        }

        /// <summary>
        /// This function triggers the Export method of all related Nodes
        /// of this Node, so that they are exported with it.
        /// 
        /// The Reference contains a linked Type that is needed to be exported,
        /// when the Reference itself is exported.
        /// </summary>
        /// <param name="xmlWriter"></param>
        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            // The reference type is written before the referred node, so its alias is available
            // when the reference element uses it.
            m_ReferenceTypeNode.Export(xmlWriter);
            m_ReferredNode.Export(xmlWriter);
        }

        /// <summary>
        /// This function triggers the export of this Node as well
        /// as its subelements and their content, by writing into the given writer.
        /// </summary>
        /// <param name="xmlWriter">XMLWriter that is writing atm</param>
        internal override void Export(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(OpcUANodeType.ToString());

            ExportAttributes(xmlWriter);
            ExportSubElements(xmlWriter);

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// This Function exports all the attributes of this node into
        /// the given writer.
        /// 
        /// A typical example for such a element might look like this:
        /// <Reference ReferenceType="Organizes" IsForward="false">ns=0;i=84</Reference>
        /// 
        /// The attribute-strings describe the type of that reference and the node that is referred.
        /// 
        /// The Attributes that are exported with this node are the ReferenceType and
        /// IsForward Attribute. The IsForward Attribute is only written when the ReferenceType
        /// at hand is a symmetric reference and the reference is not forward. IsForward implies the direction of the reference.
        /// 
        /// Useful when referring a variable that is part of the UA-Standard.
        /// </summary>
        /// <param name="xmlWriter">XMLWriter that is writing atm</param>
        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            // AliasNodeId is written rather than NodeId, because reference types set HasAlias in
            // their constructor.
            xmlWriter.WriteAttributeString("ReferenceType", m_ReferenceTypeNode.AliasNodeId);

            if (m_ReferenceTypeNode.Symmetric)
            {
                // IsForward="false" is written only for symmetric types that point backwards.
                // Forward is the default and is left out.
                if (!m_IsForward)
                {
                    // Lower-casing turns the boolean into the XML form "false". It uses
                    // CurrentCulture here, while the reference type node uses ToLowerInvariant.
                    xmlWriter.WriteAttributeString("IsForward", m_IsForward.ToString().ToLower(System.Globalization.CultureInfo.CurrentCulture));
                }
            }
        }

        /// <summary>
        /// This Function exports all the subElements of this node into
        /// the given writer. It is intended to give a node export the task of
        /// exporting the content of the element and all its subelements as well.
        /// 
        /// A typical example for such a element might look like this:
        /// <Reference ReferenceType="Organizes" >ns=0;i=84</Reference>
        /// 
        /// In this case the subelements consist only of the body of the element, where
        /// the NodeId of the referred element is written into as the content of the reference.
        /// The reference itselfs in this example can be seen as the optional Attributes of the completed
        /// export of this type of element.
        /// 
        /// It is also thinkable that we have <Reference> Elements, that
        /// are closed with </Reference> and some additional content in between.
        /// Like including a comment or a whole subtree of information related to that reference.
        /// Such an example is described with the reference node that has subelements in the form
        /// of <Description>, that is resembling a human readable comment about that reference.
        /// </summary>
        /// <param name="xmlWriter">XMLWriter that is writing atm</param>
        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            // The body of the element is the referred node's full NodeId, for example ns=0;i=84.
            xmlWriter.WriteString(m_ReferredNode.NodeId);
        }
    }
}
