namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// Values of the FrameDirection of a PROFINET frame (a byte): 0 for the frame the IO device sends to the controller
    /// (input, inbound), 1 for the frame the controller sends to the IO device (output, outbound).
    /// </summary>
    internal static class PnFrameDirection
    {
        public const byte Input = 0;
        public const byte Inbound = Input;
        public const byte IODeviceToControllerDirection = Input;
        public const byte CyclicFromIODevice = Input;

        public const byte Output = 1;
        public const byte Outbound = Output;
        public const byte ControllerToIODeviceDirection = Output;
        public const byte CyclicToIODevice = Output;
    }
}
