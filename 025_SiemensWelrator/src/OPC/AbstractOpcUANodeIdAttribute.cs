/*
 * Holds the names shared by OPC UA node id attributes and writes them to XML. The constructor
 * stores the local name and the display name, and derives the browse name as a namespace prefix
 * plus the display name. Subclasses supply NodeId and HasNumericNodeId. ExportAttributes writes
 * NodeId and BrowseName on the current element, and ExportSubElements then adds an optional
 * DisplayName child.
 */
using System.Xml;
using OpcConstants = Siemens.Welrator.OPC.OpcConstants;
namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// base attribute for node id attribute
    /// </summary>
    internal abstract class AbstractOpcUANodeIdAttribute : IOpcUANodeIdAttribute
    {
        /// <inheritdoc/>
        public abstract string NodeId { get; }

        /// <inheritdoc/>
        public string NodeIdLocal { get; }

        /// <inheritdoc/>
        public string BrowseName { get; }

        /// <inheritdoc/>
        public string DisplayName { get; }

        /// <inheritdoc/>
        public abstract bool HasNumericNodeId { get; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="name">browsing name</param>
        /// <param name="displayName">display name</param>
        /// <param name="nameSpaceIndex">name space index</param>
        /// <param name="alternateNameSpaceIndex">Alternate NameSpace Index</param>
        protected AbstractOpcUANodeIdAttribute(string name, string displayName, OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIndex, OpcConstants.OpcNamespaces.NamespaceIndex alternateNameSpaceIndex)
        {
            NodeIdLocal = name;
            DisplayName = displayName;
            // This must follow the DisplayName assignment because it reads that property. The
            // browse name uses the display name, not the local name, so an index whose value is 3
            // with display name Motor gives 3:Motor.
            BrowseName = GetNameSpaceIndexForBrowseName(nameSpaceIndex, alternateNameSpaceIndex) + DisplayName;
        }
        /// <summary>
        /// gets the name space including the sepertor
        /// </summary>
        protected string GetNameSpaceFull(OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIndex)
        {
            // Undefined yields an empty prefix, so the node id carries no ns= part; any other
            // index, for example one whose value is 3, gives ns=3;.
            if (nameSpaceIndex != OpcConstants.OpcNamespaces.NamespaceIndex.Undefined)
                return "ns=" + ((short)nameSpaceIndex).ToString() + ";";
            return "";
        }
        private string GetNameSpaceIndexForBrowseName(OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIndex, OpcConstants.OpcNamespaces.NamespaceIndex alternateNameSpaceIndex)
        {
            // An undefined or matching alternate falls back to the main index. Otherwise a zero
            // alternate drops the prefix entirely, and any other alternate replaces the main
            // index.
            if (alternateNameSpaceIndex == OpcConstants.OpcNamespaces.NamespaceIndex.Undefined || alternateNameSpaceIndex == nameSpaceIndex)
                return ((short)nameSpaceIndex).ToString() + ":";
            if ((short)alternateNameSpaceIndex == 0)
                return "";
            return ((short)alternateNameSpaceIndex).ToString() + ":";
        }

        /// <inheritdoc/>
        public void ExportAttributes(XmlWriter xmlWriter)
        {
            // XmlWriter needs attributes before any child content, so call this before
            // ExportSubElements on the same element.
            xmlWriter.WriteAttributeString("NodeId", NodeId);
            xmlWriter.WriteAttributeString("BrowseName", BrowseName);
        }

        /// <inheritdoc/>
        public void ExportSubElements(XmlWriter xmlWriter)
        {
            if (!string.IsNullOrEmpty(DisplayName))
            {
                xmlWriter.WriteElementString("DisplayName", DisplayName);
            }
        }
    }
}
