namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The direction of a frame (<see cref="IPnFrameData.FrameDirection"/>) seen from the IO device: the input frame it
    /// sends (0), the output frame it receives (1); a direct data exchange sender's frame goes to several receivers.
    /// </summary>
    public static class FrameDirection
    {
        public const byte Sending = 0;
        public const byte Receiving = 1;
        public const byte MulticastServer = 2;
        public const byte ReceiveOnly = 3;
    }
}
