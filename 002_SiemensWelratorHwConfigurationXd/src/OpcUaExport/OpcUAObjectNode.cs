namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Static Descriptor for OPCUA objects.
    /// </summary>
    /// <example>
    /// in case of a device this is used for e.g.
    /// 
    ///<UAObject NodeId="ns=3;s=HW-DevicesFolder" BrowseName="HW-DevicesFolder">
    ///  <DisplayName>HW-DevicesFolder</DisplayName>
    ///</UAObject>
    /// </example>
    internal class OpcUAObjectNode : AbstractOpcUAInstanceNode
    {
        /// <summary>
        /// Object nodes have no alternate namespace, so an empty string is passed for it. The node
        /// type is fixed to UAObject, and callers supply only naming, id and parent data.
        /// </summary>
        public OpcUAObjectNode(string name, string displayName, string nameSpaceIndex, uint numNodeId, string parentNodeIdLocal = "", string description = "", bool isStandardNode = false) :
            base(OpcConstants.OpcUANodeTypes.UAObject, name, displayName, nameSpaceIndex, "", numNodeId, parentNodeIdLocal, description, isStandardNode)
        {
        }
    }
}
