namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The FrameDirection of a frame the frame generation builds, as <see cref="PnFrameDirection"/> gives it (a byte).</summary>
    internal static class PnIoFrameDirection
    {
        public const byte DirectionInput = PnFrameDirection.Input;
        public const byte DirectionOutput = PnFrameDirection.Output;
    }
}
