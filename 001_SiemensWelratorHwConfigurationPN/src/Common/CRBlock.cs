/*
 * Reads the fields of one IOCR block out of a byte range taken from an SDB. Each property reads at
 * a fixed offset from the start of the block. The explicit ICRBlock members pass through the base
 * block's offset, length and data, so interface callers see the same buffer this class reads from.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    public class CRBlock : SdbBlock, ICRBlock
    {
        public CRBlock(byte[] data, int offset, int length)
            : base(data, offset, length)
        {
        }

        /// <summary>
        /// These explicit implementations only forward the base class values and add no logic of
        /// their own.
        /// </summary>
        int ICRBlock.BlockOffset => BlockOffset;
        int ICRBlock.BlockLength => BlockLength;

        byte[] ICRBlock.GetData()
        {
            return Data;
        }

        public ushort IOCR_BlockLen => Read16(0);
        public ushort IOCR_BlockVersion => Read16(2);
        public ushort IOCR_Type => Read16(4);
        public ushort IOCR_Reference => Read16(6);
        public ushort Ether_type => Read16(8);
        // remaining Padding
        // remaining SeqIDNumber
        // from here MSBF
        public int RTClass => ReadBitfieldBased8(15, 0, 2);
        // not used padding OfflineMode bits
        public ushort Data_Len => Read16(16);
        public ushort Frame_ID => Read16(18);
        public ushort Send_Clock => Read16(20);
        public ushort Reduction_Ratio => Read16(22);
        public ushort Phase => Read16(24);
        public ushort Sequence => Read16(26);
        /// <summary>
        /// This is the only 32-bit field, so it covers offsets 28 to 31, and the next field starts
        /// at 32.
        /// </summary>
        public uint FrameSendOffset => Read32(28);
        public ushort WatchDogTime => Read16(32);
        public ushort DataHoldTime => Read16(34);
    }
}
