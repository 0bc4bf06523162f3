namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Xml.Model
{
    /// <summary>
    /// Names of the attributes the hardware model's description declares for its objects, as the functions read
    /// and write them: each name is the attribute's name as the model stores it.
    /// </summary>
    public static class Attributes
    {
        public const string PnFrameMultiplier = "PnFrameMultiplier";

        public const string PnIoFrameClass = "PnIoFrameClass";

        public const string PnIoMaxDeviceInputDataLength = "PnIoMaxDeviceInputDataLength";

        public const string PnIoMaxDeviceOutputDataLength = "PnIoMaxDeviceOutputDataLength";

        public const string PnIoMinFrameIntFactor = "PnIoMinFrameIntFactor";

        public const string PnIoWatchdogFactor = "PnIoWatchdogFactor";

        public const string PnIrtSyncRole = "PnIrtSyncRole";
    }
}
