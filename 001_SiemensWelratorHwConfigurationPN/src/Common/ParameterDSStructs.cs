/*
 * Defines byte images for parameter blocks: an additional address block, a PROFIsafe F-parameter
 * block, IR info blocks with their DFP IOCR entries, and submodule property records at SDB, API,
 * slot and subslot level. Fields sit at fixed offsets in small byte arrays accessed through
 * BufferManager, and ToByteArray concatenates a header with its child blocks in insertion order.
 * Length and count fields are kept by the add methods or by UpdateBlockLength rather than
 * recomputed when serializing, so those must run after the children are in place. The API and slot
 * structures can also be rebuilt from received bytes, which are split into child blocks by
 * embedded length or fixed record size.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// A fixed 34-byte block whose BlockLength covers the whole array; only the first 14 bytes have
    /// named fields, and bytes 14 to 33 stay zero unless written through the array ToByteArray
    /// returns.
    /// </summary>
    internal class AdditionalAddressBlockStruct
    {
        #region Field definition
        private byte[] data = new byte[34];
        #endregion
        #region Construction/Destruction
        public AdditionalAddressBlockStruct()
        {
            BlockLength = 34;
        }
        #endregion
        #region Properties
        public byte[] ToByteArray
        {
            get { return data; }
        }

        public int BlockLength
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }

        public int BlockType
        {
            get { return BufferManager.Read16(data, 2); }
            set { BufferManager.Write16(data, 2, value); }
        }

        public int BlockVersion
        {
            get { return BufferManager.Read16(data, 4); }
            set { BufferManager.Write16(data, 4, value); }
        }

        public int SlotNumber
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }

        public int SubSlotNumber
        {
            get { return BufferManager.Read16(data, 8); }
            set { BufferManager.Write16(data, 8, value); }
        }

        public uint OBFilter
        {
            get { return BufferManager.Read32(data, 10); }
            set { BufferManager.Write32(data, 10, value); }
        }
        #endregion
    }

    /// <summary>
    /// PROFIsafe FS Parameter Block structure
    /// </summary>
    internal class FSParameterBlockStruct : ParameterDSStruct
    {
        #region Field Definition
        /// <summary>
        /// Body of 20 bytes: a 32-bit mode at offset 0 and a 16-byte UUID at offset 4.
        /// </summary>
        private byte[] data = new byte[20];
        #endregion
        #region Construction/Destruction
        /// <summary>
        /// ParaBlockLength starts at 4 and the body array object itself is handed to AddSubblock
        /// before any field is set; the setters below keep writing into that same array object.
        /// </summary>
        public FSParameterBlockStruct()
        {
            ParaBlockType = (int)BlockPropertiesType.PROFIsafeFSParameter;
            ParaBlockLength = 4;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            AddSubblock(data);
        }
        #endregion
        #region Properties

        public uint FSParameterMode
        {
            get { return BufferManager.Read32(data, 0); }
            set { BufferManager.Write32(data, 0, value); }
        }

        public byte[] FSParameterUUID
        {
            get { return BufferManager.ReadBuffer(data, 4, 16); }
            set { BufferManager.WriteBuffer(data, 4, value); }
        }
        #endregion
    }

    /// <summary>
    /// IR-Info Block structure
    /// </summary>
    internal class IRInfoBlockStructPlus : ParameterDSStruct
    {
        /// <summary>
        /// Public and mutable; entries must go through AddDfpIocrEntry so the body's entry count
        /// stays in step with the list.
        /// </summary>
        public IRInfoBlockStructBody irInfoStructBody = new IRInfoBlockStructBody();

        #region Properties
        /// <summary>
        /// Serializes as the inherited header followed by the body and its entries; no alignment
        /// padding is added here, unlike IRInfoBlockStruct.
        /// </summary>
        public override byte[] ToByteArray
        {
            get
            {
                List<byte> resultBytes = new List<byte>();
                resultBytes.AddRange(header);
                resultBytes.AddRange(irInfoStructBody.ToByteArray);

                return resultBytes.ToArray();
            }
        }
        #endregion
        #region Constructor
        public IRInfoBlockStructPlus()
        {
            ParaBlockType = (int)BlockPropertiesType.IRInfoBlock;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            ParaBlockLength = 24;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Adds 8 per entry to the current length instead of recomputing it, so it must run exactly
        /// once, after all entries are added. Example: 24 with two entries becomes 40; a second
        /// call would make it 56.
        /// </summary>
        public void UpdateBlockLength()
        {
            foreach (DfpIOCREntryStruct dfpIOCREntry in irInfoStructBody.m_DfpIocrEntries)
            {
                ParaBlockLength += dfpIOCREntry.Length;
            }
        }
        #endregion
    }


    /// <summary>
    /// IR-Info Block structure
    /// </summary>
    internal class IRInfoBlockStruct
    {
        #region Field Definition
        /// <summary>
        /// 4-byte header: the 16-bit length at offset 0 and the block version at offset 2.
        /// </summary>
        private readonly byte[] m_Data = new byte[4];
        public IRInfoBlockStructBody irInfoStructBody = new IRInfoBlockStructBody();
        #endregion

        #region Properties
        /// <summary>
        /// ParaBlockLength is raised by the padding only while the header bytes are copied into the
        /// list, so the output carries the padded length while the stored value is restored
        /// afterwards and repeated calls do not accumulate. The padding count comes from
        /// BufferManager.Alignment of the current length with 16, and that many zero bytes follow
        /// the body.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                ushort nPadding = (ushort) BufferManager.Alignment(ParaBlockLength, 16);
                ParaBlockLength += nPadding;
                List<byte> resultBytes = new List<byte>();
                resultBytes.AddRange(m_Data);
                resultBytes.AddRange(irInfoStructBody.ToByteArray);
                resultBytes.AddRange(new byte[nPadding]);
                ParaBlockLength -= nPadding;
                return resultBytes.ToArray();
            }
        }

        public ushort ParaBlockLength
        {
            get { return (ushort) BufferManager.Read16(m_Data, 0); }
            set { BufferManager.Write16(m_Data, 0, value); }
        }

        #endregion
        #region Construction/Destruction
        public IRInfoBlockStruct()
        {
            SetParaBlockVersion((int)BlockVersion.BlockVersion10);
            ParaBlockLength = 24;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Same rule as in IRInfoBlockStructPlus: each call adds 8 per entry again, so call it once
        /// after the entries are complete.
        /// </summary>
        public void UpdateBlockLength()
        {
            foreach (DfpIOCREntryStruct dfpIOCREntry in irInfoStructBody.m_DfpIocrEntries)
            {
                ParaBlockLength += dfpIOCREntry.Length;
            }
        }

        private void SetParaBlockVersion(ushort value)
        {
            BufferManager.Write16(m_Data, 2, value);
        }
        #endregion
    }



    /// <summary>
    /// IR-Info Block structure
    /// </summary>
    internal class IRInfoBlockStructBody
    {
        #region Field Definition
        /// <summary>
        /// Entries in insertion order; ToByteArray appends them after the 20-byte body.
        /// </summary>
        internal readonly IList<DfpIOCREntryStruct> m_DfpIocrEntries = new List<DfpIOCREntryStruct>();
        /// <summary>
        /// UUID at offsets 0 to 15, bytes 16 and 17 not exposed, entry count at 18.
        /// </summary>
        private readonly byte[] m_Data = new byte[20];
        #endregion

        #region Construction/Destruction
        public IRInfoBlockStructBody()
        {
            NumberOfDfpIOCRs = 0;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Produces the 20 body bytes plus each entry's bytes; with two entries that serialize to
        /// their stated 8 bytes each, the result is 20 + 2 × 8 = 36.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                List<byte> resultBytes = new List<byte>();
                resultBytes.AddRange(m_Data);
                foreach (DfpIOCREntryStruct dfpIOCREntry in m_DfpIocrEntries)
                {
                    resultBytes.AddRange(dfpIOCREntry.ToByteArray);
                }
                return resultBytes.ToArray();
            }
        }

        public byte[] IRDataUUID
        {
            get { return BufferManager.ReadBuffer(m_Data, 0, 16); }
            set { BufferManager.WriteBuffer(m_Data, 0, value); }
        }

        /// <summary>
        /// Private, so it changes only through AddDfpIocrEntry, which raises it by one per entry
        /// added that way.
        /// </summary>
        private ushort NumberOfDfpIOCRs
        {
            get { return (ushort) BufferManager.Read16(m_Data, 18); }
            set { BufferManager.Write16(m_Data, 18, value); }
        }
        #endregion

        public void AddDfpIocrEntry(DfpIOCREntryStruct dfpIOCREntry)
        {
            m_DfpIocrEntries.Add(dfpIOCREntry);
            ++NumberOfDfpIOCRs;
        }
    }

    internal class DfpIOCREntryStruct
    {
        #region Field Definition
        private readonly byte[] m_Data = new byte[4];
        private readonly SubframeData m_SubframeData = new SubframeData();
        #endregion

        #region Properties
        /// <summary>
        /// Fixed at 8 and not measured from ToByteArray; the IR info blocks add this value per
        /// entry to their length.
        /// </summary>
        public ushort Length
        {
            get { return 8; }
        }

        /// <summary>
        /// Writes the 4-byte IOCR reference and subframe offset, then the subframe data bytes.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                List<byte> resultBytes = new List<byte>(8);
                resultBytes.AddRange(m_Data);
                resultBytes.AddRange(m_SubframeData.ToByteArray);

                return resultBytes.ToArray();
            }
        }

        public ushort IOCRReference
        {
            get { return (ushort) BufferManager.Read16(m_Data, 0); }
            set { BufferManager.Write16(m_Data, 0, value); }
        }

        public ushort SubframeOffset
        {
            get { return (ushort) BufferManager.Read16(m_Data, 2); }
            set { BufferManager.Write16(m_Data, 2, value); }
        }

        public SubframeData SubFrameData
        {
            get { return m_SubframeData; }
        }
        #endregion
    }

    /// <summary>
    /// 16-byte header: overall length at 0, version at 2, bytes 4 to 7 not exposed, then type,
    /// length, block version and API count at 8 to 14; child blocks follow it.
    /// </summary>
    internal class SubmodulePropertiesSDBStruct
    {
        #region Construction/Destruction
        public SubmodulePropertiesSDBStruct()
        {
            OverallBlockLength = 12;
            BlockLength = 4;
            // Chained assignment: both Version and the BlockVersion property get 256, where
            // BlockVersion10 resolves to this class's constant, not an enum member.
            Version = BlockVersion = BlockVersion10;
            BlockType = (int)BlockPropertiesType.SubmodulePropertiesSDB;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Header first, then the child blocks in the order they were added.
        /// </summary>
        public virtual byte[] ToByteArray
        {
            get
            {
                List<byte> allDatas = new List<byte>();
                if (header != null)
                {
                    allDatas.AddRange(header);
                }
                foreach (byte[] subframe in listSubBlocks)
                {
                    allDatas.AddRange(subframe);
                }

                return allDatas.ToArray();

            }
        }
        public int OverallBlockLength
        {
            get { return BufferManager.Read16(header, 0); }
            set { BufferManager.Write16(header, 0, value); }
        }
        public int Version
        {
            get { return BufferManager.Read16(header, 2); }
            set { BufferManager.Write16(header, 2, value); }
        }
        public int BlockType
        {
            get { return BufferManager.Read16(header, 8); }
            set { BufferManager.Write16(header, 8, value); }
        }
        public int BlockLength
        {
            get { return BufferManager.Read16(header, 10); }
            set { BufferManager.Write16(header, 10, value); }
        }

        public int BlockVersion
        {
            get { return BufferManager.Read16(header, 12); }
            set { BufferManager.Write16(header, 12, value); }
        }
        public int APICount
        {
            get { return BufferManager.Read16(header, 14); }
            set { BufferManager.Write16(header, 14, value); }
        }

        #endregion
        #region Field Definition
        private const int BlockVersion10 = 256;
        protected byte[] header = new byte[16];
        protected IList<byte[]> listSubBlocks = new List<byte[]>();
        #endregion

        #region Methods

        /// <summary>
        /// Null or empty arrays are ignored. For any other, APICount and BlockLength grow but
        /// OverallBlockLength does not. Example: from the initial 4, adding a 20-byte block gives
        /// APICount 1 and BlockLength 24.
        /// </summary>
        public virtual void AddSubblock(byte[] subblock)
        {
            if (subblock != null && subblock.Length != 0)
            {
                listSubBlocks.Add(subblock);
                APICount++;
                BlockLength += subblock.Length;
            }
        }

        #endregion
    }

    internal class SubmodulePropertiesAPIStruct : ARBlockStruct
    {
        #region Properties
        /// <summary>
        /// Read from the first 4 bytes of the inherited header.
        /// </summary>
        public uint API
        {
            get{ return BufferManager.Read32(header, 0);}
            set { BufferManager.Write32(header, 0, value); }
        }
        #endregion
        #region Construction/Destruction

        public SubmodulePropertiesAPIStruct()
        {

        }

        /// <summary>
        /// Copies the header, then, if more bytes follow, reads BlockCount child blocks starting at
        /// index 8; each block's own leading 16-bit length tells how many bytes to take.
        /// </summary>
        public SubmodulePropertiesAPIStruct(byte[] _data)
        {
            Array.Copy(_data, 0, header, 0, HEADER_LENGTH);

            if (_data.Length > HEADER_LENGTH)
            {
                BlobCreator blobCreator = new BlobCreator(_data) { Index = 8 };
                for (int index = 0; index < BlockCount; index++)
                {
                    ushort blockLength = (ushort)blobCreator.DeSerializeShort();
                    // Steps back over the length just read so the length field is included in the
                    // block bytes taken next. Example: a length of 12 at index 8 yields bytes 8 to
                    // 19 and leaves the index at 20.
                    blobCreator.Index = blobCreator.Index - 2;

                    byte[] data = blobCreator.DeSerializeByteArrayOfKnownSize(blockLength);

                    listSubBlocks.Add(data);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Parses the stored child block at position idx as a slot record.
        /// </summary>
        public SubmodulePropertiesSlotStruct GetSubmodulePropertiesSlotStruct(int idx)
        {
            return new SubmodulePropertiesSlotStruct(listSubBlocks[idx]);
        }

        #endregion
    }

    /// <summary>
    /// SubSlot Config properties: Header(10 byte)+data(n)
    /// Header(10 bytes): Sub Blocklength(2)+ SlotNumber(2)+ ModuleProperty(2)+ SubmoduleCount(2)
    /// subslot struct data(n): Submodule properties(n)
    /// </summary>
    internal class SubmodulePropertiesSlotStruct
    {
        #region Properties
        /// <summary>
        /// Kept outside the byte array, so it is never serialized; it starts at 8 and grows in
        /// AddSubmodule, but the parsing constructor does not set it, leaving 0.
        /// </summary>
        public int SlotBlockLength { get; set; }
        #endregion

        #region Field Definition
        private const int HEADER_LENGTH = 8;
        /// <summary>
        /// Slot header: slot number at 0, module properties at 2, bytes 4 and 5 not exposed,
        /// submodule count at 6.
        /// </summary>
        private byte[] data = new byte[8];
        IList<byte[]> listSubSlots = new List<byte[]>();
        #endregion

        #region Construction/Destruction

        public SubmodulePropertiesSlotStruct()
        {
            SlotBlockLength = 8;
        }

        /// <summary>
        /// Reads SubmoduleCount fixed 12-byte records after the 8-byte header. Example: a count of
        /// 2 consumes bytes 8 to 31.
        /// </summary>
        public SubmodulePropertiesSlotStruct(byte[] _data)
        {
            Array.Copy(_data, 0, data, 0, HEADER_LENGTH);
            if (_data.Length > HEADER_LENGTH)
            {
                BlobCreator blobCreator = new BlobCreator(_data) { Index = 8 };
                for (int index = 0; index < SubmoduleCount; index++)
                {
                    //Always 12
                    const int subframedatalen = 12;
                    byte[] subslotData = blobCreator.DeSerializeByteArrayOfKnownSize(subframedatalen);
                    listSubSlots.Add(subslotData);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Wraps the stored 12-byte record at position idx.
        /// </summary>
        public SubmodulePropertiesSubslotStruct GetSubmodulePropertiesSubSlotStruct(int idx)
        {
            return new SubmodulePropertiesSubslotStruct(listSubSlots[idx]);
        }
        #endregion

        #region Properties
        public byte[] ToByteArray
        {
            get
            {
                List<byte> allDatas = new List<byte>();
                allDatas.AddRange(data);
                foreach (byte[] subSlots in listSubSlots)
                {
                    allDatas.AddRange(subSlots);
                }
                return allDatas.ToArray();
            }
        }

        public int SlotNumber
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }
        /// <summary>
        /// Write-only: there is no getter for the module properties word.
        /// </summary>
        public void SetModuleProperties(int value)
        {
            BufferManager.Write16(data, 2, value);
        }
        public int SubmoduleCount
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }
        #endregion
        #region  Methods

        /// <summary>
        /// Null or empty arrays are ignored; otherwise the header's submodule count and
        /// SlotBlockLength both grow.
        /// </summary>
        public void AddSubmodule(byte[] subblock)
        {
            if (subblock != null && subblock.Length != 0)
            {
                listSubSlots.Add(subblock);
                SubmoduleCount++;
                SlotBlockLength += subblock.Length;
            }
        }

        #endregion
    }
}
