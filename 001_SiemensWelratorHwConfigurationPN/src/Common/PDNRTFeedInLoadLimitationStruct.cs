/*
 * Describes a 0xF004 record with a 4-byte data block whose first two bytes hold
 * LoadLimitationActive and IO_Configured. BlockVersion 0x100 and Reserved 0 come from the base
 * constructor, since this class keeps the base Header.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Record Data 0xF004
    /// </summary>
    internal class PDNRTFeedInLoadLimitationStruct : DataRecordStruct
    {
        public PDNRTFeedInLoadLimitationStruct()
        {
            BlockType = 0xF004;
            BlockLength = 8;
            m_DataBlock = new byte[4];
        }

        public void ByteArrayToStruct(byte[] byteArray)
        {
            // Needs at least 12 input bytes, because the header is skipped and 4 bytes are copied.
            System.Array.Copy(byteArray, Header.Length, m_DataBlock, 0, m_DataBlock.Length);
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int IndexLow
        {
            get { return 3; }
        }

        public int IndexHigh
        {
            get { return 1; }
        }

        /// <summary>
        /// 0x10003 has high word 1 and low word 3, the same values IndexHigh and IndexLow return.
        /// </summary>
        private const int s_Index = 0x10003;

        public int LoadLimitationActive
        {
            get { return BufferManager.Read8(m_DataBlock, 0); }
            set { BufferManager.Write8(m_DataBlock, 0, value); }
        }

        public int IO_Configured
        {
            get { return BufferManager.Read8(m_DataBlock, 1); }
            set { BufferManager.Write8(m_DataBlock, 1, value); }
        }
    }
}
