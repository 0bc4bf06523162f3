using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Properties;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
    /// <summary>
    /// Interface for common frame data to increase reusability of PnDxFrameDataLimits* XML specific classes
    /// </summary>
    interface IPnDxFrameData
    {
        /// <summary>
        /// Gets or sets the count of frames data
        /// has minimal value of num of frames received / max frame data length
        /// </summary>
        int FrameCount { get; set; }

        /// <summary>
        /// Gets or sets the count of frames data
        /// needed for reciving MRPD data, has always max value of 1
        /// </summary>
        int MRPDFrameCount { get; set; }

        /// <summary>
        /// Gets or sets frame data bytes of last frame
        /// has value in the range from 3 to max frame data length
        /// </summary>
        int LastFrameData { get; set; }

        /// <summary>
        /// Gets or sets total data which will be received
        /// value of max num of frames * 1440 
        /// </summary>
        int TotalFrameData { get; set; }
    }
}
