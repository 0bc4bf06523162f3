namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// The peer-to-peer boundary of a port ("PnPTPBoundary"): no limitation, or the directions blocked, as bit flags
    /// that are added together for both.
    /// </summary>
    internal enum PNPeertoPeerBoundaryType : uint
    {
        NOLIMITATION = 0,
        EGRESS = 1,
        INGRESS = 2
    }
}
