namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Irt Mrpd Redundancy Level attribute.</summary>
    public enum PnIrtMrpdRedundancyLevel
    {
        None = 0,
        Full = 1,
        NotSupported = 2,
        Partial = 3,
        nonRed = 4,
        redund = 5,
        redundOneLatency = 6
    }
}
