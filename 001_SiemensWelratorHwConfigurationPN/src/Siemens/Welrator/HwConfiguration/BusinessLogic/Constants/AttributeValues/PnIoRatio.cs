namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the PnIoRatio attribute: how the application phases of a send cycle are shared
    /// (IO to CBA), or every how many cycles the application runs.</summary>
    public enum PnIoRatio
    {
        _1_1 = 1,
        _1_3 = 2,
        _1_7 = 3,
        _1_8 = 4,
        _3_5 = 5,
        _7_1 = 6,
        RC_NotSupported = 100,
        RC_1ExecutesApplication = 101,
        RC_2ExecutesApplication = 102,
        RC_3OfFiveN = 103,
        RC_7ExecutesApplication = 107,
        RC_8ExecutesApplication = 108,
        RC_32ExecutesApplication = 132
    }
}
