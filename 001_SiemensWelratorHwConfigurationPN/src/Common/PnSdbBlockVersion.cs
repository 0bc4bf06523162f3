namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Versions of the SDB blocks by SDB type: high byte major, low byte minor (0x0100 is 1.0).</summary>
    internal enum PnSdbBlockVersion
    {
        SdbType1048_V1_0 = 0x0100,
        SdbType1545_V1_0 = 0x0100,
        SdbType2003_V1_0 = 0x0100
    }
}
