namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration
{
    /// <summary>Names of the PROFINET attributes the frame generation reads from the controller (each name is its value).</summary>
    internal static class CommonPNAttributes
    {
        public const string PnFrameDataIdentifier = "PnFrameDataIdentifier";
        public const string PnIoDeviceLocalReductionRatio = "PnIoDeviceLocalReductionRatio";
        public const string PnIoFrameClass = "PnIoFrameClass";
        public const string PnIoSendClockFactor = "PnIoSendClockFactor";
        public const string PnIoUserAdjustedUpdTime = "PnIoUserAdjustedUpdTime";
        public const string PnIoWatchdogFactor = "PnIoWatchdogFactor";
        public const string PnIrtSupportedSyncProtocols = "PnIrtSupportedSyncProtocols";
    }
}
