using System.Xml;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// A structured data type whose node id could not be worked out: it is known under its name, but never written;
    /// where it would be, an error is logged.
    /// </summary>
    internal class OpcUAStructuredDataTypeNodeUndefined : OpcUAStructuredDataTypeNode
    {
        public OpcUAStructuredDataTypeNodeUndefined(OpcUANodeIdAttributeUndefined nodeIdAttribute)
            : base(nodeIdAttribute)
        {
        }

        protected override bool CanExport => false;

        protected override void LogExportFailedErrorIfNeeded(XmlWriter xmlWriter)
        {
            if (ExportState == OpcConstants.ExportState.ToBeExported)
            {
                WriteCommentForMessages(xmlWriter, "ERROR", "The data type \"" + DisplayName + "\" has no node id and cannot be exported!");
            }
        }
    }
}
