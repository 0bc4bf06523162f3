namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Values of a port's "PnPTPBoundary" attribute: the port ends the topology discovery and the PTCP instance (a peer-to-peer boundary).</summary>
    internal enum PnEquipmentTopologyDiscoveryPTCPStatus : uint
    {
        EndOfTopologyDiscoveryPTCPInstance = 1
    }
}
