using System.Xml;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Provide NodeId and BrowseName attributes for UAVariable and UA Methods
    /// </summary>
    internal interface IOpcUANodeIdAttribute
    {
        /// <summary>
        /// Name and node id values that the attribute export writes for a UA variable or method.
        /// </summary>
        string BrowseName { get; }
        string DisplayName { get; }
        string NodeIdLocal { get; }
        /// <summary>
        /// When HasNumericNodeId is false, the node id is used as a string rather than a number.
        /// </summary>
        string NodeId { get; }
        /// <summary>
        /// Indicates whether a numeric node id is used: if it is -1, we use a String
        /// </summary>
        /// <value><see langword="true" /> if numerical nodeId; otherwise, <see langword="false" />.</value>
        bool HasNumericNodeId { get; }

        /// <summary>
        /// Writes an attribute xml element into the given xmlWriter for <see cref="IOpcUANodeIdAttribute"/>.
        /// </summary>
        void ExportAttributes(XmlWriter xmlWriter);

        /// <summary>
        /// Writes an element xml element into the given xmlWriter for <see cref="IOpcUANodeIdAttribute"/>.
        /// </summary>
        /// <remarks>Used to export "HierarchicalReference" if type doesn't exist yet.</remarks>
        void ExportSubElements(XmlWriter xmlWriter);
    }
}
