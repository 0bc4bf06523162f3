/*
 * Holds a 0x310C record as the 8-byte header managed by DataRecordStruct plus a 12-byte data block
 * made of six byte pairs. In each pair the algorithm byte sits at the even offset and its usage
 * byte at the next odd offset: RTC 0/1, RTA 2/3, RPC 4/5, Derivation 6/7, Agreement 8/9 and
 * Signature 10/11. The accessors read and write single bytes of m_DataBlock through BufferManager.
 * The base ToByteArray emits header, data block and any sub-blocks in that order. BlockLength 16
 * is the 12 data bytes plus the 4 header bytes that follow BlockType and BlockLength.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// AR Algorithm Info Data Record Struct 0x310C DR
    /// </summary>
    internal class ARAlgorithmInfoDataRecordStruct : DataRecordStruct
    {
        /// <summary>
        /// Writes the header fields into the base class's 8-byte header and allocates a zeroed
        /// 12-byte block, so every algorithm and usage value reads 0 until it is set.
        /// </summary>
        public ARAlgorithmInfoDataRecordStruct()
        {
            BlockType = 0x310C;
            BlockLength = 16;
            BlockVersion = 0x100;
            Reserved = 0;
            m_DataBlock = new byte[12];
        }

        /// <summary>
        /// Runs the default constructor first so the header is filled. It then uses the caller's
        /// array itself as the data block, not a copy, so property writes change that array.
        /// BlockLength stays 16 whatever the array's length.
        /// </summary>
        public ARAlgorithmInfoDataRecordStruct(byte[] dataBlock)
            : this()
        {
            m_DataBlock = dataBlock;
        }

        public int RTCAlgorithmUsage
        {
            get { return BufferManager.Read8(m_DataBlock, 1); }
            set { BufferManager.Write8(m_DataBlock, 1, value); }
        }

        public int RTCAlgorithm
        {
            get { return BufferManager.Read8(m_DataBlock, 0); }
            set { BufferManager.Write8(m_DataBlock, 0, value); }
        }

        public int RTAAlgorithmUsage
        {
            get { return BufferManager.Read8(m_DataBlock, 3); }
            set { BufferManager.Write8(m_DataBlock, 3, value); }
        }

        public int RTAAlgorithm
        {
            get { return BufferManager.Read8(m_DataBlock, 2); }
            set { BufferManager.Write8(m_DataBlock, 2, value); }
        }

        public int RPCAlgorithmUsage
        {
            get { return BufferManager.Read8(m_DataBlock, 5); }
            set { BufferManager.Write8(m_DataBlock, 5, value); }
        }

        public int RPCAlgorithm
        {
            get { return BufferManager.Read8(m_DataBlock, 4); }
            set { BufferManager.Write8(m_DataBlock, 4, value); }
        }

        public int DerivationAlgorithmUsage
        {
            get { return BufferManager.Read8(m_DataBlock, 7); }
            set { BufferManager.Write8(m_DataBlock, 7, value); }
        }

        public int DerivationAlgorithm
        {
            get { return BufferManager.Read8(m_DataBlock, 6); }
            set { BufferManager.Write8(m_DataBlock, 6, value); }
        }

        public int AgreementAlgorithmUsage
        {
            get { return BufferManager.Read8(m_DataBlock, 9); }
            set { BufferManager.Write8(m_DataBlock, 9, value); }
        }

        public int AgreementAlgorithm
        {
            get { return BufferManager.Read8(m_DataBlock, 8); }
            set { BufferManager.Write8(m_DataBlock, 8, value); }
        }

        public int SignatureAlgorithmUsage
        {
            get { return BufferManager.Read8(m_DataBlock, 11); }
            set { BufferManager.Write8(m_DataBlock, 11, value); }
        }

        public int SignatureAlgorithm
        {
            get { return BufferManager.Read8(m_DataBlock, 10); }
            set { BufferManager.Write8(m_DataBlock, 10, value); }
        }
    }
}
