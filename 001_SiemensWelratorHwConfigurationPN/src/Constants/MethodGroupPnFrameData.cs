namespace Siemens.Welrator.HwConfiguration.PNFunctions.Constants
{
    /// <summary>The arguments of the frame data methods.</summary>
    internal static class MethodGroupPnFrameData
    {
        internal static class GetPnFrameDataList
        {
            /// <summary>The frame data object the method works on.</summary>
            public const string PnFrameData = "PnFrameData";
        }
    }
}
