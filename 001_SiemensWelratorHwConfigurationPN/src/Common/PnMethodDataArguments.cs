namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The argument names of the interface methods that hand out frame data (as GetPnFrameDataListOfController declares them).</summary>
    internal static class PnMethodDataArguments
    {
        public const string CoreId = "CoreId";
        public const string PnFrameDataList = "PnFrameDataList";
    }
}
