/*
 * Holds the values of one subframe inside a DFP frame; CoreId is fixed when the object is built,
 * while the frame ids, lengths, alignment byte count and other values are freely settable.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    public class PnSubframeData : IPnSubframeData
    {
        public int OriginalFrameId { get; set; }

        public int StationNumber { get; set; }

        public uint NumberOfARs { get; set; }

        public long SharedDataLength { get; set; }

        /// <summary>
        /// The core id can only be supplied here because its setter is private.
        /// </summary>
        public PnSubframeData(int coreId)
        {
            CoreId = coreId;
        }

        public int CoreId { get; private set; }

        public int SubframeId { get; set; }

        public int SubframeLength { get; set; }

        public int AlignmentByteCount { get; set; }
    }
}
