/*
 * Builds fixed-layout byte images of a consistency table and a local SCF adaption table, with
 * every field read and written through BufferManager at a fixed byte offset. A
 * ConsistencyTableDSStruct record, grown by AddParameterData, is appended into a
 * ConsistencyTableBlockStruct by AddParamBlock, and that block is appended into a
 * ConsistencyTableStruct by AddConsistencyBlock. LocalSCFAdaptionEntryStruct records go into
 * LocalSCFAdaptionStruct the same way. In each container the 16-bit BlockLength at offset 0 is
 * both the total length and the offset where the next append is written. Child bytes are copied
 * into the parent's buffer when added, so a child must be complete before it is added.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Consistency table structure
    /// </summary>
    internal class ConsistencyTableStruct
    {
        #region Property
        /// <summary>
        /// Holds the used length, starting with the 8-byte header, and doubles as the write offset
        /// for AddConsistencyBlock.
        /// </summary>
        public int BlockLength
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }

        /// <summary>
        /// Returns the whole 65535-byte backing array, not just the first BlockLength bytes, so
        /// readers must use BlockLength to find where the content ends.
        /// </summary>
        public byte[] ToByteArray
        {
            get { return data; }
        }
        public int Version
        {
            get { return BufferManager.Read16(data, 2); }
            set { BufferManager.Write16(data, 2, value); }
        }

        /// <summary>
        /// AddConsistencyBlock does not change this count; the caller sets it.
        /// </summary>
        public int ConsistenzyBlockCount
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }
        #endregion

        #region Field Definition
        /// <summary>
        /// Fixed capacity of 65535 bytes, the largest value the 16-bit BlockLength field can hold.
        /// </summary>
        private byte[] data = new byte[65535];
        #endregion

        #region Construction/Destruction
        public ConsistencyTableStruct()
        {
            BlockLength = 8;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Writes exactly block.BlockLength bytes of the block's trimmed copy at the current end,
        /// then advances BlockLength. Example: a new table (8) plus a block of a 4-byte header and
        /// one 12-byte record gives 8 + 16 = 24.
        /// </summary>
        public void AddConsistencyBlock(ConsistencyTableBlockStruct block)
        {            
            BufferManager.WriteBuffer(data, BlockLength, block.ToByteArray, block.BlockLength);
            BlockLength += block.BlockLength;
        }
        #endregion
    }

    /// <summary>
    /// Consistency table structure
    /// </summary>
    internal class ConsistencyTableBlockStruct
    {
        #region Property
        /// <summary>
        /// Starts at 4 for the two-field header and grows by each added record's length; it is also
        /// the append offset.
        /// </summary>
        public int BlockLength
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }

        public int ParamBlockCount
        {
            get { return BufferManager.Read16(data, 2); }
            set { BufferManager.Write16(data, 2, value); }
        }
        /// <summary>
        /// Unlike the table containers, this returns a new array trimmed to BlockLength, so a
        /// parent copies only the used bytes.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                byte[] buffer = new byte[BlockLength];
                // Copies BlockLength bytes into a BlockLength-sized array.
                Array.Copy(data, buffer, BlockLength);
                return buffer;
            }
        }
        #endregion

        #region Field Definition
        private byte[] data = new byte[8192];
        #endregion
        #region Constructor
        public ConsistencyTableBlockStruct()
        {
            BlockLength = 4;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Appends the record's bytes at the current end and advances BlockLength; ParamBlockCount
        /// is left for the caller to set. Example: 4 plus a record of 12 header bytes and 5 data
        /// bytes (17) gives 21.
        /// </summary>
        public void AddParamBlock(ConsistencyTableDSStruct param)
        {
            BufferManager.WriteBuffer(data, BlockLength, param.ToByteArray, param.BlockLength);
            BlockLength += param.BlockLength;
        }
        #endregion
    }

    /// <summary>
    /// A 12-byte record header (lengths, offset and consistency at offsets 0 to 6, bytes 8 to 11
    /// not exposed) followed by any parameter data appended to it.
    /// </summary>
    internal class ConsistencyTableDSStruct
    {
        #region Property
        public int BlockLength
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }
        public int DataLength
        {
            get { return BufferManager.Read16(data, 2); }
            set { BufferManager.Write16(data, 2, value); }
        }
        public int DataOffset
        {
            get { return BufferManager.Read16(data, 4); }
            set { BufferManager.Write16(data, 4, value); }
        }
        public int Consistency
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }
        /// <summary>
        /// Returns the live backing array, whose length matches BlockLength as long as only
        /// AddParameterData changes it; a reference taken before AddParameterData still points to
        /// the old, shorter array.
        /// </summary>
        public byte[] ToByteArray
        {
            get { return data; }
        }
        #endregion
        #region Field Definition
        private byte[] data = new byte[12];
        #endregion
        #region Construction/Destruction
        public ConsistencyTableDSStruct()
        {
            BlockLength = 12;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Example: with BlockLength 12 and length 5, the array grows to 17, bytes 12 to 16 receive
        /// the data, and BlockLength becomes 17. DataLength and DataOffset are not updated here.
        /// </summary>
        public void AddParameterData(byte[] param, int length)
        {
            // Appending starts at offset 12, which equals the array size, so the array is grown
            // to hold the appended data first.
            Array.Resize(ref data, BlockLength + length);
            BufferManager.WriteBuffer(data, BlockLength, param, length);
            BlockLength += length;
        }
        #endregion
    }

    /// <summary>
    /// Localscf Adaption table structure
    /// </summary>
    internal class LocalSCFAdaptionStruct
    {
        #region Property
        /// <summary>
        /// Same scheme as ConsistencyTableStruct: an 8-byte header, then appended entries, with
        /// this value as the append offset.
        /// </summary>
        public int BlockLength
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }

        public int Version
        {
            get { return BufferManager.Read16(data, 2); }
            set { BufferManager.Write16(data, 2, value); }
        }

        /// <summary>
        /// Not changed by AddLocalSCFAdaptionBlock; the caller sets it.
        /// </summary>
        public int LocalSCFAdaptionCount
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }

        /// <summary>
        /// Returns the whole 65535-byte buffer; only the first BlockLength bytes are content.
        /// </summary>
        public byte[] ToByteArray
        {
            get { return data; }
        }
        #endregion

        #region Field Definition
        private byte[] data = new byte[65535];
        #endregion

        #region Construction/Destruction
        public LocalSCFAdaptionStruct()
        {
            BlockLength = 8;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Copies block.BlockLength bytes of the entry at the current end; with 20-byte entries the
        /// offset moves 8, 28, 48 and so on.
        /// </summary>
        public void AddLocalSCFAdaptionBlock(LocalSCFAdaptionEntryStruct block)
        {
            BufferManager.WriteBuffer(data, BlockLength, block.ToByteArray, block.BlockLength);
            BlockLength += block.BlockLength;
        }
        #endregion
    }

    /// <summary>
    /// A fixed 20-byte entry of eight 16-bit fields and one 32-bit LocalFrameSendOffset at offset
    /// 12, so the fields after it start at 16.
    /// </summary>
    internal class LocalSCFAdaptionEntryStruct
    {
        #region Field Definition
        private byte[] data = new byte[20];
        #endregion

        #region Property
        public int BlockLength
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }

        public int IOCRReference
        {
            get { return BufferManager.Read16(data, 2); }
            set { BufferManager.Write16(data, 2, value); }
        }

        public int LocalSendClockFactor
        {
            get { return BufferManager.Read16(data, 4); }
            set { BufferManager.Write16(data, 4, value); }
        }

        public int LocalReductionRatio
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }

        public int LocalPhase
        {
            get { return BufferManager.Read16(data, 8); }
            set { BufferManager.Write16(data, 8, value); }
        }

        public int LocalSequence
        {
            get { return BufferManager.Read16(data, 10); }
            set { BufferManager.Write16(data, 10, value); }
        }

        public uint LocalFrameSendOffset
        {
            get { return BufferManager.Read32(data, 12); }
            set { BufferManager.Write32(data, 12, value); }
        }

        public int LocalWatchdogFactor
        {
            get { return BufferManager.Read16(data, 16); }
            set { BufferManager.Write16(data, 16, value); }
        }

        public int LocalDataHoldFactor
        {
            get { return BufferManager.Read16(data, 18); }
            set { BufferManager.Write16(data, 18, value); }
        }

        public byte[] ToByteArray
        {
            get { return data; }
        }
        #endregion

        #region Construction/Destruction
        public LocalSCFAdaptionEntryStruct()
        {
            BlockLength = 20;
        }
        #endregion
    }
}
