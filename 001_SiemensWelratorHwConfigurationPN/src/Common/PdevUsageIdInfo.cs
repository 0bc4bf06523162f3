namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The block types of the PDEV data records the SDB carries.</summary>
    internal enum PdevUsageIdInfo
    {
        /// <summary>The IRT frame data record (PDIRFrameData).</summary>
        IDFrameDataHeaderInfo = 0x0207
    }
}
