namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    using BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// The UpdateTimeMode of a frame as a change in run (CiR) of the sync domain sees it: an automatic update time isn't
    /// fixed, one whose local reduction ratio the user fixed is.
    /// </summary>
    internal enum PnCirAutomaticUpdateTimeMode : byte
    {
        NotFixed = (byte)PnUpdateTimeMode.Automatic,
        FixedLocalReductionRatio = (byte)PnUpdateTimeMode.PnUpdateTimeModeUserAdjustedFixed
    }
}
