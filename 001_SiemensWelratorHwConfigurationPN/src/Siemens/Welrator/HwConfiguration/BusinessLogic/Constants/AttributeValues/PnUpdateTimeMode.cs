namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>How the update time of an IO device is set: automatically, fixed by the user or as a factor of the send clock.</summary>
    public enum PnUpdateTimeMode
    {
        Automatic = 0,
        PnUpdateTimeModeAutomatic = 0,
        AutomaticallyAdjustedSettings = 0,
        NiocrAutomatic = 0,
        Undefined = 0,
        PnUpdateTimeModeUserAdjusted = 1,
        Adjustable = 1,
        Manual = 1,
        UserDefined = 1,
        UserSpecified = 1,
        Customized = 1,
        NiocrCustomized = 1,
        ManualAdjustmentReductionRate = 1,
        ManualAdjustmentUpdateTimeReductionRate = 1,
        PnUpdateTimeModeUserAdjustedFixed = 2,
        FixedUpdateTimeMode = 2,
        PnUpdateTimeModeFactorDepUserAdjusted = 3,
        AdjustableFactorDependent = 3,
        FactorDependent = 3,
        ManualAdjustmentMultipleReductionRates = 3,
        ManualAdjustmentUpdateTimeMultipleReductionRates = 3,
        PnUpdateTimeModeFactorDepUserAdjustedFixed = 4,
        AutomaticUnsynchronizedUpdateTime = 5,
        Local = 6,
        SetPerModule = 7,
        SubmoduleTimeDeciding = 8,
        Manual_2ms = 9,
        Manual_4ms = 10,
        Manual_20ms = 11,
        Manual_40ms = 12
    }
}
