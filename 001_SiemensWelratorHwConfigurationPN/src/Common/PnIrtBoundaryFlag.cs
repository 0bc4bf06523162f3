namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Values of a port's "PnIrtPortSyncDomainBoundary" attribute: the port is the boundary of its sync domain (any value above 0 is one).</summary>
    internal enum PnIrtBoundaryFlag : uint
    {
        IrtPortBoundary = 1
    }
}
