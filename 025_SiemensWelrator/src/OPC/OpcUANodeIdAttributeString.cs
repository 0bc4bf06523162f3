using Siemens.Welrator.OPC;
using OpcConstants = Siemens.Welrator.OPC.OpcConstants;
namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// attribute for node id as string
    /// </summary>
    internal class OpcUANodeIdAttributeString : AbstractOpcUANodeIdAttribute
    {
        private const string c_NodeIdPrefix = "s=";
        /// <inheritdoc/>
        public override string NodeId { get; }
 
        /// <inheritdoc/>
        public override bool HasNumericNodeId { get; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="name">browsing name</param>
        /// <param name="displayName">display name</param>
        /// <param name="nameSpaceIndex">name space index</param>
        /// <param name="alternateNameSpaceIndex">Alternate Namespace Index</param>
        public OpcUANodeIdAttributeString(string name, string displayName, OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIndex, OpcConstants.OpcNamespaces.NamespaceIndex alternateNameSpaceIndex) : base(name, displayName, nameSpaceIndex, alternateNameSpaceIndex)
        {
            // The string id is built from NodeIdLocal, the name argument, not from the display
            // name. For example, index 4 with name "DB1" gives "ns=4;s=DB1".
            NodeId = GetNameSpaceFull(nameSpaceIndex) + c_NodeIdPrefix + NodeIdLocal;

            // This is always false for this type, even if the name text looks like a number.
            HasNumericNodeId = false;
        }
    }
}
