namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    /// <summary>
    /// The node types (INodeData.NodeType) the converters look for. A bus node is the node a device is connected to its
    /// bus (subnet) by; for the PROFINET devices converted here that is the Ethernet node, type 3 (as in IPI's NodeType).
    /// </summary>
    internal static class NodeType
    {
        public const int Bus = 3;
    }
}
