namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration
{
    /// <summary>Names of the PROFINET attributes the frame generation reads from an interface (each name is its value).</summary>
    internal static class InterfaceAttributes
    {
        public const string IsSender = "IsSender";
        public const string PnFrameMultiplier = "PnFrameMultiplier";
        public const string PnIoMinFrameIntFactor = "PnIoMinFrameIntFactor";
        public const string PnIoSharedDeviceAssignmentSupp = "PnIoSharedDeviceAssignmentSupp";
        public const string PnIoUseRtClass1FramesAsIoDevice = "PnIoUseRtClass1FramesAsIoDevice";
        public const string PnIsProxy = "PnIsProxy";
        public const string PnMulticastMaxOutputLength = "PnMulticastMaxOutputLength";
        public const string PositionNumber = "PositionNumber";
    }
}
