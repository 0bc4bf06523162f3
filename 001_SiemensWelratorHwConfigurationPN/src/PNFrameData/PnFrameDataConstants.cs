namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The method argument that carries a frame's data to the IOCR entry methods.</summary>
    internal static class PnFrameDataConstants
    {
        public const string PnFrameDataAtttribute = "PnFrameData";
    }
}
