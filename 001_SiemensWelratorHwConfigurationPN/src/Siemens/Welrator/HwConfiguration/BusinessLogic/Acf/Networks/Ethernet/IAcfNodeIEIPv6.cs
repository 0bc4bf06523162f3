namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    /// <summary>
    /// The IPv6 part of an Ethernet node's ACF: whether the node can speak IPv6, whether its project configures
    /// IPv6 at all, and whether the node uses it.
    /// </summary>
    public interface IAcfNodeIEIPv6
    {
        bool IsIPv6ProtocolSupported { get; }

        bool IsIPv6ConfiguredInProject { get; }

        bool IPv6ProtocolUsed { get; }
    }
}
