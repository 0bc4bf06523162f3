namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// The UpdateTimeMode of a frame (a byte), taken from the device's PnUpdateTimeMode: the update time is calculated
    /// automatically (0) or set by the user (1).
    /// </summary>
    internal static class UpdateTimeMode
    {
        public const byte Automatic = (byte)BusinessLogic.Constants.AttributeValues.PnUpdateTimeMode.Automatic;
        public const byte Manual = (byte)BusinessLogic.Constants.AttributeValues.PnUpdateTimeMode.PnUpdateTimeModeUserAdjusted;
    }
}
