/*
 * Builds or wraps a 0x3107 record: the base class holds the 8-byte header and this class lays a
 * 20-byte data block under it. Offsets 0, 2, 4 and 6 hold 16-bit fields, offset 8 holds a 32-bit
 * properties word, and offsets 12 to 18 hold four more 16-bit fields. BlockLength 24 covers the 20
 * data bytes plus the 4 header bytes after BlockType and BlockLength.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal class AlarmCRDataRecordStruct : DataRecordStruct
    {
        public AlarmCRDataRecordStruct()
        {
            BlockType = 0x3107;
            BlockLength = 24;
            BlockVersion = 0x100;
            Reserved = 0;
            m_DataBlock = new byte[20];
        }

        /// <summary>
        /// Calls the default constructor for the header, then keeps the caller's array by reference
        /// as the data block. The array is not copied or length-checked here, and BlockLength stays
        /// 24.
        /// </summary>
        public AlarmCRDataRecordStruct(byte[] inputData) : this()
        {
            m_DataBlock = inputData;
        }

        public int AlarmCRBlockVersion
        {
            get { return BufferManager.Read16(m_DataBlock, 0); }
            set { BufferManager.Write16(m_DataBlock, 0, value); }
        }

        public int AlarmCRType
        {
            get { return BufferManager.Read16(m_DataBlock, 2); }
            set { BufferManager.Write16(m_DataBlock, 2, value); }
        }

        public int Ethertype
        {
            get { return BufferManager.Read16(m_DataBlock, 4); }
            set { BufferManager.Write16(m_DataBlock, 4, value); }
        }

        public int ReservedData
        {
            get { return BufferManager.Read16(m_DataBlock, 6); }
            set { BufferManager.Write16(m_DataBlock, 6, value); }
        }

        public uint AlarmCRProperties
        {
            get { return BufferManager.Read32(m_DataBlock, 8); }
            set { BufferManager.Write32(m_DataBlock, 8, value); }
        }

        public int RTATimeoutFactor
        {
            get { return BufferManager.Read16(m_DataBlock, 12); }
            set { BufferManager.Write16(m_DataBlock, 12, value); }
        }

        public int RTARetries
        {
            get { return BufferManager.Read16(m_DataBlock, 14); }
            set { BufferManager.Write16(m_DataBlock, 14, value); }
        }

        /// <summary>
        /// The tag header is split into two 16-bit halves, with the high half at offset 16 and the
        /// low half at offset 18.
        /// </summary>
        public int AlarmCRTagHeaderHigh
        {
            get { return BufferManager.Read16(m_DataBlock, 16); }
            set { BufferManager.Write16(m_DataBlock, 16, value); }
        }

        public int AlarmCRTagHeaderLow
        {
            get { return BufferManager.Read16(m_DataBlock, 18); }
            set { BufferManager.Write16(m_DataBlock, 18, value); }
        }
    }
}
