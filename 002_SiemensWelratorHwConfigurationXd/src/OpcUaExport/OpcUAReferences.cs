using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Represents the OPCUA Node-Type "Reference".
    /// 
    /// Used for defining Type-Hierarchies or relations between
    /// OPCUA elements.
    /// 
    /// In the context of HW-Config we mainly use it for defining the
    /// Type-Hierarchy the opcua-elements we are representing must have.
    /// 
    /// A reference-node consists out of different "ReferenceDefitions" each
    /// pointing to a referred node and describing the relationship between those
    /// two nodes.
    /// 
    /// This class is used for bundling those definitons.
    /// 
    /// When references are specified in a node they are exported
    /// inside a <References></References> section in the format:
    /// 
    /// <References>
    ///   <Reference ReferenceType = "HasSubtype" IsForward="false">ns=0;i=58</Reference>
    /// </References>
    /// </summary>
    internal class OpcUAReferences : AbstractOpcUANodeBase
    {
        private IList<OpcUAReferenceNode> m_References;

        protected override bool CanExport
        {
            get
            {
                // An empty collection writes nothing, and no empty References element is emitted.
                return m_References != null && m_References.Count > 0;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal OpcUAReferences() : base(OpcConstants.OpcUANodeTypes.References, false, true)
        {
            m_References = new List<OpcUAReferenceNode>();
        }

        /// <summary>
        /// Adds a new reference to the opcua node that
        /// uses this reference collection.
        /// </summary>
        /// <param name="newReference">Reference to be added to the node</param>
        internal void Add(OpcUAReferenceNode newReference)
        {
            m_References.Add(newReference);
        }

        public string GetBaseOpcType()
        {
            string baseOpcType = "";

            // Only HasSubtype references are looked at. With several of them, the last one
            // processed decides the result.
            var baseTypeReferenceNode = m_References.Where(delegate (OpcUAReferenceNode referenceNode)
            {
                return referenceNode.ReferenceType == OpcConstants.UAStandard.References.HasSubtype.ToString();
            });

            foreach (var referenceNode in baseTypeReferenceNode)
            {
                var referredNode = referenceNode.ReferredNode;

                // A null target stops the search. Whatever value was found before it is returned,
                // and the result is an empty string if there was none.
                if(referredNode == null)
                {
                    break;
                }

                baseOpcType = referredNode.NodeIdLocal;

                // HW data types are resolved through their own references, recursively, until a
                // type outside that group is reached.
                if(OpcUaStringExtension.IsHWDataType(baseOpcType))
                {
                    baseOpcType = referredNode.References.GetBaseOpcType();
                }
            }

            return baseOpcType;
        }

        /// <summary>
        /// This function handles the export of OpcUA nodes in its internal format.
        /// 
        /// The given xmlWriter is used for serializing the desired export facts.
        /// </summary>
        /// <param name="xmlWriter">Used XML Writer</param>
        internal override void Export(XmlWriter xmlWriter)
        {
            if (!CanExport)
            {
                // Reference Nodes are not available in case
                // that HW refers to a standard-UA-Type.
                return;
            }

            xmlWriter.WriteStartElement(OpcUANodeType.ToString());

            ExportAttributes(xmlWriter);

            ExportSubElements(xmlWriter);

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// This function is used for exporting all attributes this node
        /// contains.
        /// </summary>
        /// <param name="xmlWriter">Used xml writer</param>
        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            //nothing to do, all attributes are written when exporting
            //all the different reference definitions that are comprised in
            //this references element.
        }

        /// <summary>
        /// This function is used for exporting the references that are
        /// comprised in this node.
        /// </summary>
        /// <param name="xmlWriter">Used xml writer</param>
        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            foreach (OpcUAReferenceNode reference in m_References)
            {
                reference.Export(xmlWriter);
            }
        }

        /// <summary>
        /// This function triggers the Export method of Reference Nodes.
        /// 
        /// The References nodes do not trigger its own Export, but is using its
        /// super-class method of the same name.
        /// 
        /// The decision does not to render the reference export is due to the
        /// fact that the references node does not have direct exports, but glues
        /// together nodes within the export.
        /// 
        /// In this fashion the exporting of the reference node is triggered from the
        /// class this references are used in most cases and not from the references node itself.
        /// </summary>
        /// <param name="xmlWriter">XMLWriter that is writing atm</param>
        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            // Related nodes are skipped when the collection is empty. This matches Export, so
            // neither writes anything for an empty collection.
            if (!CanExport)
            {
                return;
            }

            foreach (OpcUAReferenceNode referenceNode in m_References)
            {
                referenceNode.ExportRelatedNodes(xmlWriter);
            }
        }

        /// <summary>
        /// This function enable the References to change
        /// the ExportState of its related Nodes, when the
        /// own ExportState is changed.
        /// </summary>
        /// <param name="newExportState">New NodeState of Node</param>
        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            // Every reference gets the state, and each reference passes it on to its referred node
            // and its reference type.
            foreach (OpcUAReferenceNode referenceNode in m_References)
            {
                referenceNode.ExportState = newExportState;
            }
        }
    }
}
