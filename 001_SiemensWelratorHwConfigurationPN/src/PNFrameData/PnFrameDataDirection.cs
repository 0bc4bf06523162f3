namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The direction of a frame's data, with the values of <see cref="PnFrameDirection"/>.</summary>
    internal enum PnFrameDataDirection : uint
    {
        Input = PnFrameDirection.Input,
        Output = PnFrameDirection.Output
    }
}
