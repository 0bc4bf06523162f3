namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The DCP boundary of a port ("PnDCPBoundary"): which DCP multicasts the port blocks (bit 0 Identify, bit 1 Hello).</summary>
    internal enum PNDCPBoundaryType : uint
    {
        NOLIMITATION = 0,
        BOTH = 3
    }
}
