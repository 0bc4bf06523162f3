using Siemens.Welrator.OPC;
using OpcConstants = Siemens.Welrator.OPC.OpcConstants;
namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// standard attribute for a NodeId
    /// </summary>
    internal class OpcUANodeIdAttributeNumeric : AbstractOpcUANodeIdAttribute
    {
        private const string c_NodeIdPrefix = "i=";
        /// <inheritdoc/>
        public override string NodeId { get; }
 
        /// <inheritdoc/>
        public override bool HasNumericNodeId { get; }

        /// <summary>
        /// gets or sets the numeric nodeId
        /// </summary>
        public uint NumericNodeIdLocal { get; protected set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="numNodeId">number of the NodeId</param>
        /// <param name="name">browsing name</param>
        /// <param name="displayName">display name</param>
        /// <param name="nameSpaceIndex">name space index</param>
        /// <param name="alternateNameSpaceIndex">Alternate NameSpace Index</param>
        public OpcUANodeIdAttributeNumeric(uint numNodeId, string name, string displayName, OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIndex, OpcConstants.OpcNamespaces.NamespaceIndex alternateNameSpaceIndex) : base(name, displayName, nameSpaceIndex, alternateNameSpaceIndex)
        {
            NumericNodeIdLocal = numNodeId;
            // For example, namespace index 2 with numNodeId 15 gives "ns=2;i=15". An Undefined
            // index gives just "i=15".
            NodeId = GetNameSpaceFull(nameSpaceIndex) + c_NodeIdPrefix + NumericNodeIdLocal.ToString();
            // This is always true for this type, including the Undefined subclass, whose number is
            // 0.
            HasNumericNodeId = true;
        }
    }
}
