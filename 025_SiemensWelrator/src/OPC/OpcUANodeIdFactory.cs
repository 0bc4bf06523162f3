/*
 * Builds OPC UA node id attributes. Create chooses a numeric or a string node id by the number,
 * and the CreateStringNodeId overloads fill in defaults and chain to the four-argument one.
 */
using OpcConstants = Siemens.Welrator.OPC.OpcConstants;
namespace Siemens.Welrator.OPC
{
    internal static class OpcUANodeIdFactory
    {
        public static IOpcUANodeIdAttribute Create(uint numNodeId, string name, string displayName, OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIndex, OpcConstants.OpcNamespaces.NamespaceIndex alternateNameSpaceIndex)
        {
            // Zero means no numeric id, so it falls back to a string id. For example, number 5,
            // name Motor and an index whose value is 3 give ns=3;i=5, while number 0 gives
            // ns=3;s=Motor.
            if (numNodeId != 0)
            {
                return new OpcUANodeIdAttributeNumeric(numNodeId, name, displayName, nameSpaceIndex, alternateNameSpaceIndex);
            }
            return new OpcUANodeIdAttributeString(name, displayName, nameSpaceIndex, alternateNameSpaceIndex);
        }

        public static OpcUANodeIdAttributeUndefined CreateUndefinedNodeId(string name, string displayName)
        {
            // Uses number 0 and Undefined for both indexes, so the node id is i=0 with no ns=
            // prefix.
            return new OpcUANodeIdAttributeUndefined(name, displayName);
        }
        public static OpcUANodeIdAttributeNumeric CreateNumericNodeId(uint numNodeId, string name, string displayName, OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIndex)
        {
            // The main index also serves as the alternate, so the browse name prefix always uses
            // it.
            return new OpcUANodeIdAttributeNumeric(numNodeId, name, displayName, nameSpaceIndex, nameSpaceIndex);
        }
        /// <summary>
        /// Passing the same index twice makes the browse name use the main index.
        /// </summary>
        // Without a namespace the node is in the Siemens namespace, as the method declarations whose arguments ask for it.
        public static OpcUANodeIdAttributeString CreateStringNodeId(string name, string displayName)
        {
            // Callers without an index get the Siemens namespace for both the node id and the
            // browse name.
            return CreateStringNodeId(name, displayName, OpcConstants.OpcNamespaces.NamespaceIndex.Siemens);
        }
        public static OpcUANodeIdAttributeString CreateStringNodeId(string name, string displayName, OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIndex)
        {
            return CreateStringNodeId(name, displayName, nameSpaceIndex, nameSpaceIndex);
        }
        public static OpcUANodeIdAttributeString CreateStringNodeId(string name, string displayName, OpcConstants.OpcNamespaces.NamespaceIndex nameSpaceIndex, OpcConstants.OpcNamespaces.NamespaceIndex alternateNameSpaceIndex)
        {
            return new OpcUANodeIdAttributeString(name, displayName, nameSpaceIndex, alternateNameSpaceIndex);
        }
    }
}
