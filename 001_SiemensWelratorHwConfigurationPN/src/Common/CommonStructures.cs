/*
 * Wraps fixed-layout byte records (IOCR related subblocks with their 8-byte IO entries, alarm and
 * record CR blocks, address table entries, and parameter blocks with nested datasets) so their
 * fields can be read and written by offset through BufferManager. Most types keep one byte array
 * and map each property to a fixed offset. The subblock and parameter types instead hold lists of
 * child blocks and rebuild their bytes on each ToByteArray call. Parsing constructors walk the
 * input with a BlobCreator and switch its BigEndian flag for headers, so the read order must
 * follow the layout. Header lengths and counts are updated by the Add methods and are not
 * recomputed from the children.
 */
#region Using Directives
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
#endregion

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    #region Class IOCRAPISubblockStruct
    /// <summary>
    /// Layout: a 32-bit API, the IO data count, 8-byte entries, 2 reserved bytes, the IOCS count,
    /// 8-byte entries and 2 reserved bytes. The two entry lists come from the base class.
    /// </summary>
    internal class IOCRAPISubblockStruct : IOCRRelatedSubblockStruct
    {
        #region fields
        uint api = 0;
        #endregion

        public IOCRAPISubblockStruct()
            : base()
        {
        }

        #region Constructor Block
        /// <summary>
        /// Reads fields in the same order ToByteArray writes them, filling the inherited lists in
        /// input order.
        /// </summary>
        public IOCRAPISubblockStruct(byte[] _data)
        {
            BlobCreator creator = new BlobCreator(_data);
            api = (uint)creator.DeSerializeInt();

            ushort countIOData = (ushort)creator.DeSerializeShort();

            for (int i = 0; i < countIOData; i++)
            {
                RelatedIOBlockStruct ioRelatedCSStruct = new RelatedIOBlockStruct(creator.DeSerializeByteArrayOfKnownSize(8));
                listRelatedIOData.Add(ioRelatedCSStruct);
            }

            // Reserved word between the two lists; it is read only to advance the position.
            creator.DeSerializeShort();

            ushort countIOCS = (ushort)creator.DeSerializeShort();

            for (int i = 0; i < countIOCS; i++)
            {
                RelatedIOBlockStruct csRelatedIOStruct = new RelatedIOBlockStruct(creator.DeSerializeByteArrayOfKnownSize(8));
                listRelatedIOCS.Add(csRelatedIOStruct);
            }

            // Trailing reserved word; it is consumed so the read covers the whole subblock.
            creator.DeSerializeShort();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The result is 12 fixed bytes plus 8 per entry. Example: 2 IO data entries and 3 IOCS
        /// entries give 16 + 24 + 12 = 52.
        /// </summary>
        public int BlockLength
        { get { return listRelatedIOData.Count * 8 + listRelatedIOCS.Count * 8 + 12; } }

        /// <summary>
        /// Rebuilt on every call, so its length always equals BlockLength: 4 + 2 + 8n + 2 + 2 + 8m
        /// + 2.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                System.Collections.Generic.List<byte> _data = new System.Collections.Generic.List<byte>();

                byte[] apiBytes = new byte[4];
                BufferManager.Write32(apiBytes, 0, api);
                _data.AddRange(apiBytes);

                byte[] countbytes = new byte[2];
                BufferManager.Write16(countbytes, 0, listRelatedIOData.Count);
                _data.AddRange(countbytes);

                foreach (RelatedIOBlockStruct s in listRelatedIOData)
                {
                    _data.AddRange(s.ToByteArray);
                }

                // One zeroed array serves both reserved words, and countbytes is reused for the
                // second count. Reuse is harmless because AddRange copies the bytes into the list.
                byte[] reserved = new byte[2];
                _data.AddRange(reserved);

                BufferManager.Write16(countbytes, 0, listRelatedIOCS.Count);
                _data.AddRange(countbytes);

                foreach (RelatedIOBlockStruct s in listRelatedIOCS)
                {
                    _data.AddRange(s.ToByteArray);
                }

                _data.AddRange(reserved);

                return _data.ToArray();
            }
        }

        public uint API
        {
            get { return api; }
            set { api = value; }
        }
        #endregion
    }
    #endregion

    #region Class IOCRRelatedSubblockStructV1_0
    /// <summary>
    /// Holds the same two entry lists as IOCRAPISubblockStruct but has no API field, so its block
    /// is 4 bytes shorter.
    /// </summary>
    internal class IOCRRelatedSubblockStructV1_0 : IOCRRelatedSubblockStruct
    {
        #region Constructor Block
        public IOCRRelatedSubblockStructV1_0() : base()
        {
        }

        /// <summary>
        /// Reads a count, its 8-byte entries and two shorts. The second short is the IOCS count,
        /// which sets how many entries the IOCS loop reads.
        /// </summary>
        public IOCRRelatedSubblockStructV1_0(byte[] _data)
        {
            BlobCreator creator = new BlobCreator(_data);

            ushort countIOData = (ushort)creator.DeSerializeShort();

            for (int i = 0; i < countIOData; i++)
            {
                RelatedIOBlockStruct ioRelatedCSStruct = new RelatedIOBlockStruct(creator.DeSerializeByteArrayOfKnownSize(8));
                listRelatedIOData.Add(ioRelatedCSStruct);
            }

            // Reserved word, read only to advance the position.
            creator.DeSerializeShort();

            ushort countIOCS = (ushort)creator.DeSerializeShort();

            for (int i = 0; i < countIOCS; i++)
            {
                RelatedIOBlockStruct csRelatedIOStruct = new RelatedIOBlockStruct(creator.DeSerializeByteArrayOfKnownSize(8));
                listRelatedIOCS.Add(csRelatedIOStruct);
            }

            creator.DeSerializeShort();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Example: 1 IO data entry and 1 IOCS entry give 8 + 8 + 8 = 24.
        /// </summary>
        public int BlockLength
        { get { return listRelatedIOData.Count * 8 + listRelatedIOCS.Count * 8 + 8; } }

        /// <summary>
        /// Emits a reserved word, a count, the IO data entries, a reserved word, a count and the
        /// IOCS entries. Each count goes only into the second byte of its word, and the first byte
        /// stays zero.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                System.Collections.Generic.List<byte> data = new System.Collections.Generic.List<byte>();

                byte[] reserved = new byte[2];
                data.AddRange(reserved);

                byte[] countbytes = new byte[2];
                // System.Convert.ToByte throws OverflowException when a list holds more than 255
                // entries; the same holds for the IOCS count below.
                countbytes[1] = System.Convert.ToByte(listRelatedIOData.Count);
                data.AddRange(countbytes);

                foreach (RelatedIOBlockStruct s in listRelatedIOData)
                {
                    data.AddRange(s.ToByteArray);
                }

                data.AddRange(reserved);

                countbytes = new byte[2];
                countbytes[1] = System.Convert.ToByte(listRelatedIOCS.Count);
                data.AddRange(countbytes);

                foreach (RelatedIOBlockStruct s in listRelatedIOCS)
                {
                    data.AddRange(s.ToByteArray);
                }

                return data.ToArray();
            }
        }
        #endregion
    }
    #endregion

    #region Class RelatedIOBlockStruct
    /// <summary>
    /// One 8-byte entry: slot number at offset 0, subslot at 2, and a frame offset bit field in the
    /// word at 4. Bytes 6-7 have no setter.
    /// </summary>
    internal class RelatedIOBlockStruct
    {
        byte[] data = new byte[8];

        public RelatedIOBlockStruct()
        {
        }

        #region Constructor Block
        /// <summary>
        /// An array of any other length is ignored, which leaves the zeroed 8-byte default. An
        /// accepted array is stored by reference, so the setters write into the caller's buffer.
        /// </summary>
        public RelatedIOBlockStruct(byte[] _data)
        {
            if (_data.Length == 8)
            {
                data = _data;
            }
        }

        /// <summary>
        /// Returns the internal array itself, so changing the returned bytes changes this entry.
        /// </summary>
        public byte[] ToByteArray
        {
            get { return data; }
        }

        public void SetSlotNumber(int value)
        {
            BufferManager.Write16(data, 0, value);
        }

        public void SetSubslotNumber(int value)
        {
            BufferManager.Write16(data, 2, value);
        }

        /// <summary>
        /// Writes into a bit field of the 16-bit word at offset 4 instead of replacing the whole
        /// word.
        /// </summary>
        public void SetFrameOffset(int value)
        {
            BufferManager.WriteBitfieldBased16(data, 4, 0, 11, value);
        }
        #endregion

    }
    #endregion


    /// <summary>
    /// Alarm CR block over one byte array: 16-bit fields at offsets 0-8 and 16-22, and a 32-bit
    /// properties field at 12. Bytes 10-11 and everything from 24 on have no accessor.
    /// </summary>
    internal class AlarmCRDataStruct
    {
        #region fields
        private byte[] data;
        #endregion

        #region Constructor Block
        /// <summary>
        /// The default block is 64 zeroed bytes, with its length field set to 64 to match.
        /// </summary>
        public AlarmCRDataStruct()
        {
            this.data = new byte[64];
            this.BlockLength = 64;
        }

        /// <summary>
        /// Keeps the given array by reference without checking its size, so BlockLength reports
        /// whatever that array holds at offset 0.
        /// </summary>
        public AlarmCRDataStruct(byte[] dataBlock)
        {
            this.data = dataBlock;
        }

        public byte[] ToByteArray
        { get { return this.data; } }
        #endregion

        #region Properties
        public int BlockLength
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        public int Version
        {
            get { return BufferManager.Read16(this.data, 2); }
            set { BufferManager.Write16(this.data, 2, value); }
        }

        public int AlarmCRBlockVersion
        {
            get { return BufferManager.Read16(this.data, 4); }
            set { BufferManager.Write16(this.data, 4, value); }
        }

        public int AlarmCRType
        {
            get { return BufferManager.Read16(this.data, 6); }
            set { BufferManager.Write16(this.data, 6, value); }
        }

        public int Ethertype
        {
            get { return BufferManager.Read16(this.data, 8); }
            set { BufferManager.Write16(this.data, 8, value); }
        }

        public uint AlarmCRProperties
        {
            get { return BufferManager.Read32(this.data, 12); }
            set { BufferManager.Write32(this.data, 12, value); }
        }

        public int RTATimeoutFactor
        {
            get { return BufferManager.Read16(this.data, 16); }
            set { BufferManager.Write16(this.data, 16, value); }
        }

        public int RTARetries
        {
            get { return BufferManager.Read16(this.data, 18); }
            set { BufferManager.Write16(this.data, 18, value); }
        }

        public int AlarmCRTagHeaderHigh
        {
            get { return BufferManager.Read16(this.data, 20); }
            set { BufferManager.Write16(this.data, 20, value); }
        }

        public int AlarmCRTagHeaderLow
        {
            get { return BufferManager.Read16(this.data, 22); }
            set { BufferManager.Write16(this.data, 22, value); }

        }
        #endregion
    }

    /// <summary>
    /// Apart from BlockLength, this block is write-only. The setters place the version at 2, a
    /// 16-bit value at 4 and the 32-bit properties at 8 of a 64-byte block whose length field
    /// starts at 64.
    /// </summary>
    internal class RecordCRDataStruct
    {
        #region fields
        private byte[] data = new byte[64];
        #endregion

        public RecordCRDataStruct()
        {
            this.BlockLength = 64;
        }

        #region Properties
        public byte[] ToByteArray
        { get { return this.data; } }

        public int BlockLength
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        public void SetVersion(int value)
        {
            BufferManager.Write16(this.data, 2, value);
        }

        public void SetReservedRemoteApplicationTimeout(int value)
        {
            BufferManager.Write16(this.data, 4, value);
        }

        public void SetRecordCRProperties(uint value)
        {
            BufferManager.Write32(this.data, 8, value);
        }
        #endregion

    }

    /// <summary>
    /// Splits a table of variable-length entries. The entry count is the 16-bit word at offset 6,
    /// entries start at offset 8, and each entry begins with its own 16-bit length.
    /// </summary>
    internal class AddressTable
    {
        #region fields
        AddressTableEntryStruct[] m_AddressBlocks;
        #endregion

        public AddressTable(byte[] dataTable)
        {
            int recordNum = BufferManager.Read16(dataTable, 6);

            m_AddressBlocks = new AddressTableEntryStruct[recordNum];

            int offset = 8;
            // The first length is read before the loop, so the table must reach offset 10 even
            // when the count is 0.
            int len = BufferManager.Read16(dataTable, offset);
            for (int i = 0; i < recordNum; i++)
            {
                // Each entry gets its own copy of len bytes, so later changes to dataTable do not
                // reach the entries.
                byte[] BA4data = new byte[len];
                System.Array.Copy(dataTable, offset, BA4data, 0, len);
                m_AddressBlocks[i] = new AddressTableEntryStruct(BA4data);
                // Stops before reading a length beyond the last entry. Example: with count 2 and a
                // first length of 44, entry 0 is bytes 8-51. The next length is then read at 52,
                // and entry 1 is copied from there.
                if (i + 1 == recordNum)
                    break;
                offset += len;
                len = BufferManager.Read16(dataTable, offset);
            }

        }

        // Properties
        public System.Collections.Generic.IEnumerable<AddressTableEntryStruct> AddressTableBlocks
        {
            // Yields the entries lazily, in table order, each time the sequence is enumerated.
            get
            {
                foreach (AddressTableEntryStruct _blk in m_AddressBlocks)
                    yield return _blk;
            }
        }
    }

    /// <summary>
    /// Address table entry over one byte array. A new entry is 44 bytes, but a parsed one keeps
    /// whatever length the table gave it.
    /// </summary>
    internal class AddressTableEntryStruct
    {
        /// <summary>The I&amp;M proxy address flag of an entry.</summary>
        internal enum IUMProxyFlag
        {
            NonIUMProxy = 1
        }

        /// <summary>The IO identifier of an entry (0: input, 1: output; an APDU-sorted diagnostic address counts as input).</summary>
        internal enum IoIdentifier
        {
            APDU = 0
        }

        #region fields
        private byte[] data;
        #endregion

        public AddressTableEntryStruct()
        {
            this.data = new byte[44];
            this.BlockLength = 44;
            this.data[23] = 0xFF;   // Padding2 shall be set to 0xFF
        }

        /// <summary>
        /// Stores the array by reference with no size check, so the property offsets assume the
        /// table entry is long enough.
        /// </summary>
        public AddressTableEntryStruct(byte[] dataBlock)
        {
            this.data = dataBlock;
        }

        #region Properties
        public byte[] ToByteArray
        { get { return this.data; } }

        /// <summary>
        /// Copies exactly 44 bytes. System.Array.Copy throws ArgumentException if this entry or
        /// dest is shorter.
        /// </summary>
        public void CopyData(byte[] dest)
        { System.Array.Copy(this.data, dest, 44); }

        public int BlockLength
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        /// <summary>
        /// The logical address and IOIdentifier share the word at offset 2: the address is a bit
        /// field in it, and IOIdentifier is bit 7 of byte 2.
        /// </summary>
        public int LogicalAddress
        {
            get { return BufferManager.ReadBitfieldBased16(this.data, 2, 0, 15); }
            set { BufferManager.WriteBitfieldBased16(this.data, 2, 0, 15, value); }
        }

        /// <summary>
        /// Folds IOIdentifier into bit 15, adding 0x8000 for a nonzero identifier. Example: logical
        /// address 256 with IOIdentifier 1 gives 0x8100 (33024); with IOIdentifier 0 it gives 256.
        /// </summary>
        public ushort LogicalAddressRaw
        {
            get { return unchecked((ushort)(this.LogicalAddress + (this.IOIdentifier == 0 ? 0 : 0x8000))); }
        }

        public int IOIdentifier
        {
            get { return BufferManager.ReadBit(this.data, 2, 7); }
            set { BufferManager.WriteBit(this.data, 2, 7, value); }
        }

        public int SlotNumber
        {
            get { return BufferManager.Read16(this.data, 4); }
            set { BufferManager.Write16(this.data, 4, value); }
        }

        public int SubslotNumber
        {
            get { return BufferManager.Read16(this.data, 6); }
            set { BufferManager.Write16(this.data, 6, value); }
        }

        public int VirtualAddress
        {
            get { return BufferManager.Read16(this.data, 8); }
            set { BufferManager.Write16(this.data, 8, value); }
        }

        public int VirtualAddressLength
        {
            get { return BufferManager.Read16(this.data, 10); }
            set { BufferManager.Write16(this.data, 10, value); }
        }

        public int DSNr
        {
            get { return BufferManager.Read16(this.data, 12); }
            set { BufferManager.Write16(this.data, 12, value); }
        }

        public int VirtualAddressIOPS
        {
            get { return BufferManager.Read16(this.data, 14); }
            set { BufferManager.Write16(this.data, 14, value); }
        }

        public int VirtualAddressIOPSLength
        {
            get { return BufferManager.Read16(this.data, 16); }
            set { BufferManager.Write16(this.data, 16, value); }
        }

        public int VirtualAddressIOCS
        {
            get { return BufferManager.Read16(this.data, 18); }
            set { BufferManager.Write16(this.data, 18, value); }
        }

        public int VirtualAddressIOCSLength
        {
            get { return BufferManager.Read16(this.data, 20); }
            set { BufferManager.Write16(this.data, 20, value); }
        }

        public int AlarmOBNr
        {
            get { return BufferManager.Read8(this.data, 24); }
            set { BufferManager.Write8(this.data, 24, value); }
        }

        public int TPANr
        {
            get { return BufferManager.Read8(this.data, 25); }
            set { BufferManager.Write8(this.data, 25, value); }
        }

        public int ParameterDS
        {
            get { return BufferManager.Read16(this.data, 26); }
            set { BufferManager.Write16(this.data, 26, value); }
        }

        public int ConsistencyUnit
        {
            get { return BufferManager.Read16(this.data, 28); }
            set { BufferManager.Write16(this.data, 28, value); }
        }

        /// <summary>
        /// Spans bytes 30-33 and so overlaps IuMProxy (bytes 30-31) and the flag bits in byte 33.
        /// Setting AddressFlags overwrites those fields, so set it before them.
        /// </summary>
        public uint AddressFlags
        {
            get { return BufferManager.Read32(this.data, 30); }
            set { BufferManager.Write32(this.data, 30, value); }
        }

        public int IuMProxy
        {
            get { return BufferManager.Read16(this.data, 30); }
            set { BufferManager.Write16(this.data, 30, value); }
        }

        /// <summary>
        /// Bits 0, 1 and 4 of byte 33 carry LogicalBaseAddress, SdbDistribution and
        /// IuMProxyAddressFlag, each with its own bit setter.
        /// </summary>
        public int LogicalBaseAddress
        {
            get { return BufferManager.ReadBit(this.data, 33, 0); }
            set { BufferManager.WriteBit(this.data, 33, 0, value); }
        }

        public int SdbDistribution
        {
            get { return BufferManager.ReadBit(this.data, 33, 1); }
            set { BufferManager.WriteBit(this.data, 33, 1, value); }
        }

        public int IuMProxyAddressFlag
        {
            get { return BufferManager.ReadBit(this.data, 33, 4); }
            set { BufferManager.WriteBit(this.data, 33, 4, value); }
        }

        public int IODataReference
        {
            get { return BufferManager.Read16(this.data, 34); }
            set { BufferManager.Write16(this.data, 34, value); }
        }

        public int ConsistencyReference
        {
            get { return BufferManager.Read16(this.data, 36); }
            set { BufferManager.Write16(this.data, 36, value); }
        }

        /// <summary>
        /// The IOCS reference and API offsets depend on the block version. V102 puts the IOCS
        /// reference at 38 and the 32-bit API at 40-43. V100 puts the IOCS reference at 40 and
        /// starts the API at 38. Call only the pair that matches the block's version.
        /// </summary>
        public void SetIOCSReferenceV100(int value)
        {
            BufferManager.Write16(this.data, 40, value);
        }

        public void SetIOCSReferenceV102(int value)
        {
            BufferManager.Write16(this.data, 38, value);
        }

        public void SetAPIV100(uint value)
        {
            BufferManager.Write32(this.data, 38, value);
        }

        public void SetAPIV102(uint value)
        {
            BufferManager.Write32(this.data, 40, value);
        }
        #endregion

    }

    /// <summary>
    /// A 28-byte address entry that shares its first eight bytes with AddressTableEntryStruct but
    /// uses a compact layout after them. Apart from BlockLength, slot and subslot, it is
    /// write-only.
    /// </summary>
    internal class iDeviceAddressTableEntryStruct
    {
        #region fields
        private byte[] data = new byte[28];
        #endregion

        public iDeviceAddressTableEntryStruct()
        {
            this.BlockLength = 28;
        }

        #region Properties
        public byte[] ToByteArray
        { get { return this.data; } }

        /// <summary>
        /// Copies exactly 28 bytes and throws ArgumentException if dest is shorter.
        /// </summary>
        public void CopyData(byte[] dest)
        { System.Array.Copy(this.data, dest, 28); }

        public int BlockLength
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        public int SlotNumber
        {
            get { return BufferManager.Read16(this.data, 4); }
            set { BufferManager.Write16(this.data, 4, value); }
        }

        public int SubslotNumber
        {
            get { return BufferManager.Read16(this.data, 6); }
            set { BufferManager.Write16(this.data, 6, value); }
        }

        public void SetLogicalAddress(int value)
        {
            BufferManager.WriteBitfieldBased16(this.data, 2, 0, 15, value);
        }

        public void SetIOIdentifier(int value)
        {
            BufferManager.WriteBit(this.data, 2, 7, value);
        }

        public void SetVirtualAddress(int value)
        {
            BufferManager.Write16(this.data, 8, value);
        }

        public void SetVirtualAddressLength(int value)
        {
            BufferManager.Write16(this.data, 10, value);
        }

        public void SetAlarmOBNr(int value)
        {
            BufferManager.Write8(this.data, 12, value);
        }

        public void SetTPANr(int value)
        {
            BufferManager.Write8(this.data, 13, value);
        }

        public void SetParameterDS(int value)
        {
            BufferManager.Write16(this.data, 14, value);
        }

        /// <summary>
        /// Writes bytes 16-19, which include the bit that SetLogicalBaseAddress sets in byte 19, so
        /// call SetAddressFlags first.
        /// </summary>
        public void SetAddressFlags(uint value)
        {
            BufferManager.Write32(this.data, 16, value);
        }

        public void SetLogicalBaseAddress(int value)
        {
            BufferManager.WriteBit(this.data, 19, 0, value);
        }

        public void SetAPI(uint value)
        {
            BufferManager.Write32(this.data, 20, value);
        }

        public void SetConsistencyLength(int value)
        {
            BufferManager.Write16(this.data, 24, value);
        }

        public void SetConsistencyUnit(int value)
        {
            BufferManager.Write16(this.data, 26, value);
        }
        #endregion

    }

    #region ParameterDataBlockStruct

    /// <summary>
    /// Structure for Parameter data blocks
    /// </summary>
    internal class ParameterDataBlockStruct
    {
        /// <summary>
        /// Chooses between the 12-byte header with PrmID and the 4-byte header without it. The
        /// parsing constructor always sets this to false.
        /// </summary>
        private readonly bool m_HasPrmId;

        #region fields
        private readonly byte[] data;
        private readonly System.Collections.Generic.IList<ParameterDatasetStruct> listSubBlocks = new System.Collections.Generic.List<ParameterDatasetStruct>();
        #endregion

        public ParameterDataBlockStruct() : this(false)
        {
        }
        /// <summary>
        /// Builds an empty block, header only: the count is 0 and the length field equals the
        /// header size, 12 or 4.
        /// </summary>
        public ParameterDataBlockStruct(bool hasPrmID)
        {
            m_HasPrmId = hasPrmID;
            if (hasPrmID)
            {
                this.data = new byte[4 + 8];
                this.BlockLength = 4 + 8;
            }
            else
            {
                this.data = new byte[4];
                this.BlockLength = 4;
            }
        }

        #region Constructor Block
        /// <summary>
        /// Reads the length and count big-endian into a new 4-byte header. For version 0x0101 it
        /// then skips the 8-byte PrmID without keeping it, so PrmID returns null and ToByteArray
        /// emits only the 4-byte header. Each dataset then reads itself from the same BlobCreator
        /// in turn.
        /// </summary>
        public ParameterDataBlockStruct(byte[] _data, int paraBlockVersion = 0x0100)
        {
            m_HasPrmId = false;
            this.data = new byte[4];

            BlobCreator creator = new BlobCreator(_data);
            creator.BigEndian = true;
            // The length is taken as read and is not recomputed from the datasets.
            this.BlockLength = creator.DeSerializeShort();
            this.ParamBlockCount = creator.DeSerializeShort();
            if (paraBlockVersion == 0x0101)
            {
                creator.DeSerializeByteArrayOfKnownSize(8);
            }

            creator.BigEndian = false;
            // The header count decides how many datasets are read, so a count that is too high
            // reads past the real datasets.
            for (int i = 0; i < this.ParamBlockCount; i++)
            {
                listSubBlocks.Add(new ParameterDatasetStruct(creator));
            }
        }

        /// <summary>
        /// Returns the parameter dataset at the given index
        /// </summary>
        /// <param name="idx">idx</param>
        public ParameterDatasetStruct GetParamDataset(int idx)
        {
            // The IList indexer throws ArgumentOutOfRangeException for an index outside 0 to count
            // - 1.
            return this.listSubBlocks[idx];
        }

        /// <summary>
        /// Header followed by each dataset in list order, rebuilt on every call.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                System.Collections.Generic.List<byte> _data = new System.Collections.Generic.List<byte>();
                _data.AddRange(this.data);

                foreach (ParameterDatasetStruct _param in listSubBlocks)
                {
                    _data.AddRange(_param.ToByteArray);
                }
                return _data.ToArray();
            }
        }

        //Returns the datasets without the block header
        public byte[] ToByteArrayNetto
        {
            get
            {
                System.Collections.Generic.List<byte> _data = new System.Collections.Generic.List<byte>();

                foreach (ParameterDatasetStruct _param in listSubBlocks)
                {
                    _data.AddRange(_param.ToByteArray);
                }
                return _data.ToArray();
            }
        }
        #endregion

        #region Properties
        public int BlockLength
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        public int ParamBlockCount
        {
            get { return BufferManager.Read16(this.data, 2); }
            set { BufferManager.Write16(this.data, 2, value); }
        }

        /// <summary>
        /// Returns null and ignores writes when the block has no PrmID. When it has one, the 8
        /// bytes sit right after the length and count.
        /// </summary>
        public byte[] PrmID
        {
            get
            {
                if (!m_HasPrmId)
                    return null;
                return BufferManager.ReadBuffer(data, 4, 8);
            }
            set
            {
                if (m_HasPrmId)
                    BufferManager.WriteBuffer(data, 4, value, 8);
            }
        }
        #endregion

        #region Method AddParamDSBlock
        /// <summary>
        /// Adds the dataset's ParaDSBlockLength as it is at the time of the call, so growing the
        /// dataset later through AddParaBlock or AlignDS does not update this block's length.
        /// Example: a new block of length 4 plus a dataset of 8 header and 6 payload bytes becomes
        /// length 18 with count 1.
        /// </summary>
        public void AddParamDSBlock(ParameterDatasetStruct param)
        {
            this.listSubBlocks.Add(param);
            this.ParamBlockCount = this.ParamBlockCount + 1;
            BlockLength += param.ParaDSBlockLength;
        }
        #endregion

        #region Method AddFirstParamDSBlock
        /// <summary>
        /// Does the same bookkeeping as AddParamDSBlock but puts the dataset first in the list and
        /// the output.
        /// </summary>
        public void AddFirstParamDSBlock(ParameterDatasetStruct param)
        {
            this.listSubBlocks.Insert(0, param);
            this.ParamBlockCount = this.ParamBlockCount + 1;
            BlockLength += param.ParaDSBlockLength;
        }
        #endregion
    }
    #endregion

    #region ParameterDatasetStruct
    /// <summary>
    /// Parameter Datasets of Parameter Datablocks
    /// </summary>
    internal class ParameterDatasetStruct
    {
        /// <summary>
        /// When false, ToByteArray writes the header through SdbUtility.SwapBytes instead of the
        /// stored bytes. The parsing constructor leaves it at the default of false.
        /// </summary>
        bool headerFormatMotorola; //True: Motorola format, False: Intel format.
        #region fields
        private byte[] data = new byte[8];
        /// <summary>
        /// Payload chunks written after the header, in order. Padding added by AlignDS is stored
        /// here as well.
        /// </summary>
        private System.Collections.Generic.IList<byte[]> listSubBlocks = new System.Collections.Generic.List<byte[]>();
        #endregion

        public ParameterDatasetStruct()
        {
            this.ParaDSBlockLength = 8;
            headerFormatMotorola = true;    //default is Motorola format
        }

        #region Constructor Block
        /// <summary>
        /// Reads the 8-byte header big-endian, then the payload as one chunk, then consumes padding
        /// up to the block length. Example: block length 16 and data length 5 read 5 payload bytes
        /// and skip 3. The padding is not kept, so ToByteArray yields 8 + ParaDSLength bytes.
        /// </summary>
        public ParameterDatasetStruct(BlobCreator creator)
        {
            // The header is read in big endian format.
            creator.BigEndian = true;
            this.ParaDSBlockLength = (ushort)creator.DeSerializeShort();
            this.ParaDSLength = (ushort)creator.DeSerializeShort();
            this.ParaDSNumber = (ushort)creator.DeSerializeShort();
            this.ParaDSIdentifier = (ushort)creator.DeSerializeShort();
            // The reader is left little-endian for whatever the caller reads next.
            creator.BigEndian = false;
            if (this.ParaDSLength > 0)
            {
                listSubBlocks.Add(creator.DeSerializeByteArrayOfKnownSize(this.ParaDSLength));
            }

            // Skip the alignment bytes
            if (this.ParaDSBlockLength - 8 > this.ParaDSLength)
            {
                creator.DeSerializeByteArrayOfKnownSize(this.ParaDSBlockLength - 8 - this.ParaDSLength);
            }
        }

        public ParameterDatasetStruct(bool IsHeaderMotorolaFormat)
        {
            this.ParaDSBlockLength = 8;
            headerFormatMotorola = IsHeaderMotorolaFormat;
        }
        /// <summary>
        /// Treats the first 8 bytes of fillData as a header to drop and adds the rest as one
        /// payload chunk, so both lengths grow by fillData.Length - 8. The number and identifier
        /// stay 0. An array shorter than 8 makes the length negative, and the allocation throws
        /// OverflowException.
        /// </summary>
        public ParameterDatasetStruct(byte[] fillData, bool IsHeaderMotorolaFormat)
        {
            this.ParaDSBlockLength = 8;
            headerFormatMotorola = IsHeaderMotorolaFormat;
            int length = fillData.Length - 8;
            byte[] temp = new byte[length];
            System.Array.Copy(fillData, 8, temp, 0, length);
            AddParaBlock(temp);
        }

        /// <summary>
        /// Alignment to datatype length lies with the caller
        ///     e.g.: bytearray.Length % alignmentLength 
        /// </summary>
        /// <param name="alignmentLength"></param>
        public void AlignDS(int alignmentLength)
        {
            // Example: block length 14 with alignment 4 gives 14 % 4 = 2, so 2 zero bytes are
            // added and the length becomes 16. An already aligned length adds an empty chunk.
            // ParaDSLength is unchanged, and an alignment of 0 throws DivideByZeroException.
            int alignLength = (ParaDSBlockLength % alignmentLength == 0) ? 0 : alignmentLength - (ParaDSBlockLength % alignmentLength);
            byte[] temp = new byte[alignLength];
            listSubBlocks.Add(temp);
            ParaDSBlockLength = ParaDSBlockLength + alignLength;
        }

        public byte[] ToByteArray
        {
            get
            {
                System.Collections.Generic.List<byte> _data = new System.Collections.Generic.List<byte>();
                //Write the header in the requested format
                if (!headerFormatMotorola)
                {
                    SetHeaderIntelFormat(ref _data);
                }
                else
                {
                    _data.AddRange(this.data);
                }

                foreach (byte[] _param in listSubBlocks)
                {
                    _data.AddRange(_param);
                }
                return _data.ToArray();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Adds the header fields in Intel format
        /// </summary>
        /// <param name="_data"></param>
        private void SetHeaderIntelFormat(ref System.Collections.Generic.List<byte> _data)
        {
            // Passes each field through SdbUtility.SwapBytes in the same order as the stored
            // header.
            _data.AddRange(SdbUtility.SwapBytes(ParaDSBlockLength));
            _data.AddRange(SdbUtility.SwapBytes(ParaDSLength));
            _data.AddRange(SdbUtility.SwapBytes(ParaDSNumber));
            _data.AddRange(SdbUtility.SwapBytes(ParaDSIdentifier));
        }

        #endregion

        #region Properties
        public int ParaDSBlockLength
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        public int ParaDSLength
        {
            get { return BufferManager.Read16(this.data, 2); }
            set { BufferManager.Write16(this.data, 2, value); }
        }

        public int ParaDSNumber
        {
            get { return BufferManager.Read16(this.data, 4); }
            set { BufferManager.Write16(this.data, 4, value); }
        }

        public int ParaDSIdentifier
        {
            get { return BufferManager.Read16(this.data, 6); }
            set { BufferManager.Write16(this.data, 6, value); }
        }

        /// <summary>
        /// Grows both the payload length and the block length by the chunk size, so the two stay 8
        /// apart until AlignDS adds padding.
        /// </summary>
        public void AddParaBlock(byte[] param)
        {
            this.listSubBlocks.Add(param);
            this.ParaDSLength += param.Length;
            this.ParaDSBlockLength = this.ParaDSBlockLength + param.Length;
        }

        /// <summary>
        /// Returns the parameter block at the given index
        /// </summary>
        /// <param name="idx">idx</param>
        public byte[] GetParaBlock(int idx)
        {
            return listSubBlocks[idx];
        }

        /// <summary>
        /// Counts chunks, not bytes, including any added by AlignDS.
        /// </summary>
        public int ParamSubBlockCount
        {
            get
            {
                return this.listSubBlocks.Count;
            }
        }
        #endregion
    }
    #endregion
}
