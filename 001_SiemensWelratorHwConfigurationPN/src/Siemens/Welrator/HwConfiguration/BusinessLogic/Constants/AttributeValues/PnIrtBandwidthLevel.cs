namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Irt Bandwidth Level attribute.</summary>
    public enum PnIrtBandwidthLevel
    {
        Level_2 = 0,
        Level_3 = 1,
        Level_4 = 2,
        Level_5 = 3,
        Level_6 = 4,
        Mbit2 = 5,
        Professional = 6,
        X2 = 7,
        X4 = 8
    }
}
