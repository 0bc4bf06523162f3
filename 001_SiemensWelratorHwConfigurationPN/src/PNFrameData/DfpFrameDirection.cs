namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The direction of a DFP (dynamic frame packing) frame, with the values of <see cref="PnFrameDirection"/>.</summary>
    internal enum DfpFrameDirection
    {
        Input = PnFrameDirection.Input
    }
}
