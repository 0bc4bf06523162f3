namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
    /// <summary>
    /// Interface for common frame data limits to increase reusability of PnDxFrameDataLimits* XML specific classes
    /// </summary>
    interface IPnDxFrameDataLimitObject
    {
        /// <summary>
        /// Gets the maximum frame data.
        /// </summary>
        int MaxFrameDataLength { get; }


        /// <summary>
        /// Gets the maximum sender frames.
        /// </summary>
        int MaxSenderFrames { get; }

        /// <summary>
        /// Gets the maximum sender frames MRPD, this is always 1
        /// </summary>
        int MaxSenderFramesMRPD { get; }

        /// <summary>
        /// Gets total data limit which is sum of MaxSendeFrames * 1440 bytes. 
        /// </summary>
        int MaxTotalDataLength { get; }
    }
}
