using Siemens.Welrator.OPC;
using OpcConstants = Siemens.Welrator.OPC.OpcConstants;
namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Undefined attribute for a NodeId
    /// </summary>
    internal class OpcUANodeIdAttributeUndefined : OpcUANodeIdAttributeNumeric
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="name">browsing name</param>
        /// <param name="displayName">display name</param>
        public OpcUANodeIdAttributeUndefined(string name, string displayName) : base(0, name, displayName, OpcConstants.OpcNamespaces.NamespaceIndex.Undefined, OpcConstants.OpcNamespaces.NamespaceIndex.Undefined)
        {
        }
    }
}
