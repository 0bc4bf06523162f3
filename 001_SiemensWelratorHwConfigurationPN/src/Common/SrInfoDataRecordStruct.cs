/*
 * Describes a 0x3108 record over a 48-byte data block, with access to 16-bit fields at offsets 0,
 * 2 and 8.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal class SrInfoDataRecordStruct : DataRecordStruct
    {
        /// <summary>
        /// Chains to the parameterless constructor first, so the header is set before the caller's
        /// array replaces the 48-byte block. The array is kept by reference.
        /// </summary>
        public SrInfoDataRecordStruct(byte[] inputData) : this()
        {
            m_DataBlock = inputData;
        }

        public SrInfoDataRecordStruct()
        {
            BlockType = 0x3108;
            BlockLength = 64;
            BlockVersion = 0x100;
            Reserved = 0;
            m_DataBlock = new byte[48];
        }

        public int NAPType
        {
            get { return BufferManager.Read16(m_DataBlock, 0); }
            set { BufferManager.Write16(m_DataBlock, 0, value); }
        }

        public int RTHT
        {
            get { return BufferManager.Read16(m_DataBlock, 2); }
            set { BufferManager.Write16(m_DataBlock, 2, value); }
        }

        public int MaxTakeOverTime
        {
            get { return BufferManager.Read16(m_DataBlock, 8); }
            set { BufferManager.Write16(m_DataBlock, 8, value); }
        }
    }
}
