using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    /// <summary>The addresses of an Ethernet node as the offline project holds them (as numbers; 0 where the node has none).</summary>
    internal static class TopologyNodeAddresses
    {
        /// <summary>The node's IP address ("NodeIPAddress"), the first octet in the highest byte.</summary>
        internal static long GetNodeIPAddress(this IConfigBase node)
        {
            return node.AttributeAccess.GetAnyAttribute<long>("NodeIPAddress", new AttributeAccessCode(), 0L);
        }

        /// <summary>The node's MAC address ("NodeMacAddress") in the lower 48 bits, the first group highest.</summary>
        internal static long GetNodeMacAddress(this IConfigBase node)
        {
            return node.AttributeAccess.GetAnyAttribute<long>("NodeMacAddress", new AttributeAccessCode(), 0L);
        }
    }
}
