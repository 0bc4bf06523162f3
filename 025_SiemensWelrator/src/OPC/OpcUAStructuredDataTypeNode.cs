using System.Xml;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// A structured OPC UA data type (a PLC data type, a struct): its fields are its Definition. It counts as completely
    /// defined only once its fields are collected.
    /// </summary>
    internal class OpcUAStructuredDataTypeNode : OpcUADataTypeNode
    {
        public OpcUAStructuredDataTypeNode(IOpcUANodeIdAttribute nodeIdAttribute, IOpcUADescriptionProvider descriptionProvider = null, bool isStandardNode = false, bool isAbstract = false)
            : base(nodeIdAttribute, descriptionProvider, isStandardNode, isAbstract)
        {
            Definitions = new OpcUADataTypeDefinitions(this, IsStandardNode);
            IsCompletelyDefined = isStandardNode;
        }

        public OpcUADataTypeDefinitions Definitions { get; }

        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            base.SetExportStateOfRelatedNodes(newExportState);
            Definitions.ExportState = newExportState;
        }

        /// <summary>
        /// A standard type is defined in the standard; a type without fields that is not abstract gets an error comment.
        /// </summary>
        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            base.ExportSubElements(xmlWriter);
            if (IsStandardNode)
            {
                return;
            }
            if (!Definitions.HasFields && !IsAbstract)
            {
                WriteCommentForMessages(xmlWriter, "ERROR", "Definitions: \"" + NodeId + "\" (" + DisplayName + ") are needed to be collected and exported!");
                return;
            }
            Definitions.Export(xmlWriter);
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            base.ExportRelatedNodes(xmlWriter);
            Definitions.ExportRelatedNodes(xmlWriter);
        }
    }
}
