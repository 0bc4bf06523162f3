namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// The node types (INodeData.NodeType) the PROFINET functions look for. Each caller wants the Ethernet (PROFINET)
    /// node of an interface or device, type 3, the one the navigation is also asked for by number; the names tell from
    /// where the node is sought.
    /// </summary>
    internal static class NodeType
    {
        public const int Profinet = 3;
        public const int Interface = Profinet;
        public const int ProfinetInterface = Profinet;
        public const int Device = Profinet;
    }
}
