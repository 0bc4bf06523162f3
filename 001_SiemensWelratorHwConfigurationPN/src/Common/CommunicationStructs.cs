/*
 * Wraps raw byte buffers for communication blocks and reads or writes each field at a fixed byte
 * offset through BufferManager. The configuration blocks nest: an API block holds slot blocks, a
 * slot block holds 24-byte subslot entries, and a subslot holds a header plus data descriptions;
 * an IOCR block holds sub-blocks that in turn hold API sub-blocks. Parsing constructors split an
 * incoming buffer into a fixed-size header and child arrays, the Get methods wrap a stored child
 * on each call, and ToByteArray joins the header and children in insertion order. When building,
 * the Add methods append a child and grow the length or count fields held in the header.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Presents one flat buffer as AR block fields, so every property reads or writes the shared
    /// array directly and nothing is cached.
    /// </summary>
    internal class CommunicationStruct
    {
        /// <summary>
        /// Offsets up to 41 are used, so a buffer passed to the second constructor must be at least
        /// 42 bytes long or the accessors will run past its end.
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Allocates the full 64 bytes and writes 64 into byte 1, the second byte of the
        /// BlockLength field, leaving byte 0 zero.
        /// </summary>
        public CommunicationStruct()
        {
            data = new byte[64];
            data[1] = 64;
        }

        /// <summary>
        /// Keeps the caller's array itself, so later writes through the properties change that
        /// array, and changes the caller makes show up in the properties.
        /// </summary>
        public CommunicationStruct(byte[] dataBlock)
        {
            data = dataBlock;
        }

        /// <summary>
        /// Returns the internal array, not a copy, so the result always reflects the latest
        /// property writes.
        /// </summary>
        public byte[] ToByteArray
        {
            get { return data; }
        }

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

        public int ARBlockVersion
        {
            get { return BufferManager.Read16(data, 4); }
            set { BufferManager.Write16(data, 4, value); }
        }

        public int ARType
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }

        public byte[] ARUuid
        {
            get { return BufferManager.ReadBuffer(data, 8, 16); }
            set { BufferManager.WriteBuffer(data, 8, value); }
        }

        public uint API
        {
            get { return BufferManager.Read32(data, 24); }
            set { BufferManager.Write32(data, 24, value); }
        }

        /// <summary>
        /// Reads the same bit of byte 36 as StartUpMode does, through the one-bit bitfield call
        /// rather than ReadBit.
        /// </summary>
        public int StartupMode
        {
            get { return BufferManager.ReadBitfieldBased8(data, 36, 6, 1); }
            set { BufferManager.WriteBitfieldBased8(data, 36, 6, 1, value); }
        }

        /// <summary>
        /// Spans bytes 36 to 39, which hold every flag and bitfield property below, so writing it
        /// replaces all of them at once.
        /// </summary>
        public uint ARProperties
        {
            get { return BufferManager.Read32(data, 36); }
            set { BufferManager.Write32(data, 36, value); }
        }
        public bool DCPEnableReadOnly
        {
            get { return BufferManager.ReadBool(data, 36, 3); }
            set { BufferManager.WriteBool(data, 36, 3, value); }
        }
        public bool RSIProtocolSupported
        {
            get { return BufferManager.ReadBool(data, 38, 4); }
            set { BufferManager.WriteBool(data, 38, 4, value); }
        }
        public bool PullModuleAlarmAllowed
        {
            get { return BufferManager.ReadBool(data, 36, 7); }
            set { BufferManager.WriteBool(data, 36, 7, value); }
        }
        public int StartUpMode
        {
            get { return BufferManager.ReadBit(data, 36, 6); }
            set { BufferManager.WriteBit(data, 36, 6, value); }
        }
        public int AcknowledgeCompanionAR
        {
            get { return BufferManager.ReadBit(data, 38, 3); }
            set { BufferManager.WriteBit(data, 38, 3, value); }
        }
        /// <summary>
        /// Two-bit field inside byte 38 that shares the byte with DeviceAccess,
        /// AcknowledgeCompanionAR and RSIProtocolSupported.
        /// </summary>
        public int CompanionAR
        {
            get { return BufferManager.ReadBitfieldBased8(data, 38, 1, 2); }
            set { BufferManager.WriteBitfieldBased8(data, 38, 1, 2, value); }
        }
        public int DeviceAccess
        {
            get { return BufferManager.ReadBit(data, 38, 0); }
            set { BufferManager.WriteBit(data, 38, 0, value); }
        }
        public int ParameterizationServer
        {
            get { return BufferManager.ReadBit(data, 39, 4); }
            set { BufferManager.WriteBit(data, 39, 4, value); }
        }
        public bool SupervisorTakeoverAllowed
        {
            get { return BufferManager.ReadBool(data, 39, 3); }
            set { BufferManager.WriteBool(data, 39, 3, value); }
        }
        /// <summary>
        /// Three-bit field in byte 39, next to the ParameterizationServer and
        /// SupervisorTakeoverAllowed bits.
        /// </summary>
        public int ARInitState
        {
            get { return BufferManager.ReadBitfieldBased8(data, 39, 0, 3); }
            set { BufferManager.WriteBitfieldBased8(data, 39, 0, 3, value); }
        }
        public int CMIActivityTimeout
        {
            get { return BufferManager.Read16(data, 40); }
            set { BufferManager.Write16(data, 40, value); }
        }
    }

    /// <summary>
    /// Adds an API number over the header, the BlockCount and the sub-block list it inherits from
    /// ARBlockStruct, and splits a received buffer into one byte array per slot block.
    /// </summary>
    internal class ARConfigAPIStruct : ARBlockStruct
    {
        public uint API
        {
            get { return BufferManager.Read32(header, 0); }
            set { BufferManager.Write32(header, 0, value); }
        }

        public ARConfigAPIStruct()
        { }

        public ARConfigAPIStruct(byte[] _data)
        {
            // The first 8 bytes are the header, so BlockCount is read from the copied data before
            // the loop. Array.Copy throws if the input is shorter than 8 bytes.
            Array.Copy(_data, 0, header, 0, 8);
            if (_data.Length > 8)
            {
                BlobCreator bc = new BlobCreator(_data);
                bc.Index = 8;
                // Each slot block begins with its own 16-bit length, so blocks of different sizes
                // are cut one after another; the loop trusts BlockCount and fails if the buffer
                // holds fewer blocks.
                for (int i = 0; i < BlockCount; i++)
                {
                    UInt16 len = (UInt16)bc.DeSerializeShort();
                    // Steps back over the length just read so that the copied block keeps its
                    // length field. Without this step every block would lose its first two bytes
                    // and the following block would be cut at the wrong place.
                    bc.Index = bc.Index - 2;
                    byte[] slotBlock = bc.DeSerializeByteArrayOfKnownSize(len);
                    listSubBlocks.Add(slotBlock);
                }
            }
        }

        /// <summary>
        /// Builds a new wrapper and parses the stored bytes again on every call, so changes made to
        /// one returned object are not seen by later calls.
        /// </summary>
        public ARConfigSlotStruct GetArConfigSlotStruct(int idx)
        {
            return new ARConfigSlotStruct(listSubBlocks[idx]);
        }

    }

    /// <summary>
    /// Slot block made of a 20-byte header followed by subslot entries, where SlotBlockLength and
    /// SubmoduleCount in the header track what was appended.
    /// </summary>
    internal class ARConfigSlotStruct 
    {
        private byte[] data = new byte[20];
        private IList<byte[]> listSubSlots = new List<byte[]>();

        public ARConfigSlotStruct()
            : base()
        {
            // Starts the length at the header size so that AddSubmodule can grow it by each
            // entry's size.
            SlotBlockLength = 20;
        }

        public ARConfigSlotStruct(byte[] _data)
            : base()
        {
            // Copies rather than keeps the header, so the caller's array stays untouched; input
            // shorter than 20 bytes makes Array.Copy throw.
            Array.Copy(_data, 0, data, 0, 20);
            if (_data.Length > 20)
            {
                BlobCreator bc = new BlobCreator(_data);
                bc.Index = 20;
                // Subslot entries are read as fixed 24-byte pieces, SubmoduleCount times. For
                // example, a count of 2 consumes bytes 20 to 67.
                for (int i = 0; i < SubmoduleCount; i++)
                {
                    byte[] subslot = bc.DeSerializeByteArrayOfKnownSize(24);
                    listSubSlots.Add(subslot);
                }
            }
        }

        public ARConfigSubslotStruct GetARConfigSubSlotStruct(int idx)
        {
            return new ARConfigSubslotStruct(listSubSlots[idx]);
        }

        /// <summary>
        /// Concatenates the header and the entries into a new array each time, so the result length
        /// equals 20 plus the sum of the entry lengths.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                List<byte> lb = new List<byte>();
                lb.AddRange(data);
                foreach (byte[] subSlot in listSubSlots)
                {
                    lb.AddRange(subSlot);
                }
                return lb.ToArray();
            }
        }

        public int SlotBlockLength
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }

        public int SlotNumber
        {
            get { return BufferManager.Read16(data, 4); }
            set { BufferManager.Write16(data, 4, value); }
        }

        public uint ModuleIdentNr
        {
            get { return BufferManager.Read32(data, 8); }
            set { BufferManager.Write32(data, 8, value); }
        }

        public int MaxSubmoduleNr
        {
            get { return BufferManager.Read16(data, 14); }
            set { BufferManager.Write16(data, 14, value); }
        }

        public int SubmoduleCount
        {
            get { return BufferManager.Read16(data, 18); }
            set { BufferManager.Write16(data, 18, value); }
        }

        public void SetSubmoduleDataBlockVersion(int value)
        {
            BufferManager.Write16(data, 2, value);
        }
        public void SetModuleProperties(int value)
        {
            BufferManager.Write16(data, 12, value);
        }

        /// <summary>
        /// Ignores null or empty input; otherwise it updates the header in step. For example, a
        /// fresh slot at length 20 that takes one 24-byte entry ends at SlotBlockLength 44 with
        /// SubmoduleCount 1.
        /// </summary>
        public void AddSubmodule(byte[] subblock)
        {
            if (subblock != null)
            {
                if (subblock.Length != 0)
                {
                    listSubSlots.Add(subblock);
                    SlotBlockLength += subblock.Length;
                    SubmoduleCount++;
                }
            }
        }
    }
    
    /// <summary>
    /// Subslot entry holding a 12-byte header and a list of data-description blocks, with its total
    /// size kept in a separate counter rather than in the bytes.
    /// </summary>
    internal class ARConfigSubslotStruct 
    {
        /// <summary>
        /// Carried alongside the entry and never written into data, so it does not appear in
        /// ToByteArray.
        /// </summary>
        public uint api = 0;
        private byte[] data = new byte[12];
        /// <summary>
        /// Starts at the header size and grows only through AddSubmoduleData.
        /// </summary>
        private int blockLength = 12;
        private IList<ARConfigSubslotDataStruct> listSubDataBlocks = new List<ARConfigSubslotDataStruct>();

        public ARConfigSubslotStruct()
            : base()
        { }

        public ARConfigSubslotStruct(byte[] _data)
            : base()
        {
            Array.Copy(_data, 0, data, 0, 12);
            // Only an input of exactly 24 bytes is taken as a header plus one 12-byte data block,
            // and BlockLength then becomes 24. Any other length above 12 keeps just the header.
            if (_data.Length > 12 && _data.Length == 24)
            {
                byte[] dataBlock = new byte[12];
                Array.Copy(_data, 12, dataBlock, 0, 12);
                AddSubmoduleData(new ARConfigSubslotDataStruct(dataBlock));
            }
        }

        public byte[] ToByteArray
        {
            get
            {
                List<byte> lb = new List<byte>();
                lb.AddRange(data);
                foreach (ARConfigSubslotDataStruct dataBlock  in listSubDataBlocks)
                {
                    lb.AddRange(dataBlock.ToByteArray);
                }
                return lb.ToArray();
            }
        }

        /// <summary>
        /// Comes from the counter, not from the bytes, so it stays right only while data blocks are
        /// added through AddSubmoduleData.
        /// </summary>
        public int BlockLength
        {
            get { return blockLength; }
        }

        public int SubslotNumber
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }

        public uint SubmoduleIdentNr
        {
            get { return BufferManager.Read32(data, 4); }
            set { BufferManager.Write32(data, 4, value); }
        }

        public int SubmoduleProperties
        {
            get { return BufferManager.Read16(data, 8); }
            set { BufferManager.WriteBitfieldBased16(data, 8, 7, 1, value); }
        }

        /// <summary>
        /// Lower two bits of byte 9. The setters below write single bits 2 to 6 of the same byte,
        /// so each call changes only its own bit.
        /// </summary>
        public int SubmoduleType
        {
            get { return BufferManager.ReadBitfieldBased8(data, 9, 0, 2); }
            set { BufferManager.WriteBitfieldBased8(data, 9, 0, 2, value); }
        }

        public void SetSharedInputData(int value)
        {
            BufferManager.WriteBitfieldBased8(data, 9, 2, 1, value);
        }
        public void SetReduceInputSubmoduleDataLength(int value)
        {
            BufferManager.WriteBitfieldBased8(data, 9, 3, 1, value);
        }
        public void SetReduceOutputSubmoduleDataLength(int value)
        {
            BufferManager.WriteBitfieldBased8(data, 9, 4, 1, value);
        }
        public void SetDiscardIOXS(int value)
        {
            BufferManager.WriteBitfieldBased8(data, 9, 5, 1, value);
        }
        public void SetSuperordinatedLocked(int value)
        {
            BufferManager.WriteBitfieldBased8(data, 9, 6, 1, value);
        }
        /// <summary>
        /// Adds the block's own array length, so a 12-byte block raises BlockLength from 12 to 24.
        /// </summary>
        public void AddSubmoduleData(ARConfigSubslotDataStruct submoduleData)
        {
            listSubDataBlocks.Add(submoduleData);
            blockLength += submoduleData.BlockLength;
        }
    }

    /// <summary>
    /// One data-description entry whose size is simply the length of its backing array.
    /// </summary>
    internal class ARConfigSubslotDataStruct 
    {
        private byte[] data = new byte[12];

        public ARConfigSubslotDataStruct()
            : base()
        {
            // A new entry starts with both status lengths at 1 and all other fields zero.
            SetIOPSLength(1);
            SetIOCSLength(1);
        }

        public ARConfigSubslotDataStruct(byte[] _data)
            : base()
        {
            // Keeps the passed array, so BlockLength and ToByteArray follow its actual size, which
            // need not be 12.
            data = _data;
        }

        public byte[] ToByteArray
        {
            get { return data; }
        }

        /// <summary>
        /// Used by ARConfigSubslotStruct.AddSubmoduleData to grow the parent's length counter.
        /// </summary>
        public int BlockLength
        {
            get { return data.Length; }
        }

        public void SetDataDescriptionType(int value)
        {
            BufferManager.WriteBit(data, 1, 0, value);
        }
        public void SetDataLength(int value)
        {
            BufferManager.Write16(data, 2, value);
        }
        public void SetIOPSLength(int value)
        {
            BufferManager.Write16(data, 4, value);
        }
        public void SetIOCSLength(int value)
        {
            BufferManager.Write16(data, 6, value);
        }
    }

    /// <summary>
    /// Parameter record whose block type and version are fixed in the constructor, with a 24-byte
    /// body of slot, subslot, cycle and timing fields.
    /// </summary>
    internal class IsoMParameterStruct : ParameterDSStruct
    {
        private byte[] data = new byte[24];

        public IsoMParameterStruct()
            : base()
        {
            ParaBlockType = 0x0204;
            ParaBlockVersion = 0x0100;

            // Hands the body array to the inherited AddSubblock once, after the type and version
            // are set; the properties then write into that same array.
            AddSubblock(data);
        }

        public int SlotNumber
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }
        public int SubslotNumber
        {
            get { return BufferManager.Read16(data, 2); }
            set { BufferManager.Write16(data, 2, value); }
        }
        public int ControllerApplicationCycleFactor
        {
            get { return BufferManager.Read16(data, 4); }
            set { BufferManager.Write16(data, 4, value); }
        }
        public int TimeDataCycle
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }
        public uint TimeIOInput
        {
            get { return BufferManager.Read32(data, 8); }
            set { BufferManager.Write32(data, 8, value); }
        }
        public uint TimeIOOutput
        {
            get { return BufferManager.Read32(data, 12); }
            set { BufferManager.Write32(data, 12, value); }
        }
        public uint TimeIOInputValid
        {
            get { return BufferManager.Read32(data, 16); }
            set { BufferManager.Write32(data, 16, value); }
        }
        public uint TimeIOOutputValid
        {
            get { return BufferManager.Read32(data, 20); }
            set { BufferManager.Write32(data, 20, value); }
        }
    }

    /// <summary>
    /// Flat 40-byte IOCR entry; the default constructor leaves every field zero, BlockLength
    /// included.
    /// </summary>
    internal class IOCREntryStruct : IInputOutputCommunicationRelationEntry 
    {
        private byte[] data;
        
        public IOCREntryStruct()
        {
            data = new byte[40];
        }

        /// <summary>
        /// Keeps the caller's array, so the accessors expect at least 40 bytes.
        /// </summary>
        public IOCREntryStruct(byte[] dataToParse)
        {
            data = dataToParse;
        }
        
        public byte[] ToByteArray
        {
            get { return data; }
        }

        public int BlockLength
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }

        public int IOCRType
        {
            get { return BufferManager.Read16(data, 4); }
            set { BufferManager.Write16(data, 4, value); }
        }

        public int RTClass
        {
            get { return BufferManager.ReadBitfieldBased8(data, 15, 0, 4); }
            set { BufferManager.WriteBitfieldBased8(data, 15, 0, 4, value); }
        }

        public int DataLength
        {
            get { return BufferManager.Read16(data, 16); }
            set { BufferManager.Write16(data, 16, value); }
        }

        public int FrameID
        {
            get { return BufferManager.Read16(data, 18); }
            set { BufferManager.Write16(data, 18, value); }
        }

        public int SendClockFactor
        {
            get { return BufferManager.Read16(data, 20); }
            set { BufferManager.Write16(data, 20, value); }
        }

        public int ReductionRatio
        {
            get { return BufferManager.Read16(data, 22); }
            set { BufferManager.Write16(data, 22, value); }
        }

        public int Phase
        {
            get { return BufferManager.Read16(data, 24); }
            set { BufferManager.Write16(data, 24, value); }
        }

        public int Sequence
        {
            get { return BufferManager.Read16(data, 26); }
            set { BufferManager.Write16(data, 26, value); }
        }

        public int WatchDogFactor
        {
            get { return BufferManager.Read16(data, 32); }
            set { BufferManager.Write16(data, 32, value); }
        }

        public int DataHoldFactor
        {
            get { return BufferManager.Read16(data, 34); }
            set { BufferManager.Write16(data, 34, value); }
        }

        public void SetVersion(int value)
        {
            BufferManager.Write16(data, 2, value);
        }
        public void SetIOCRReference(int value)
        {
            BufferManager.Write16(data, 6, value);
        }
        public void SetEthertype(int value)
        {
            BufferManager.Write16(data, 8, value);
        }
        public void SetIOCRProperties(uint value)
        {
            BufferManager.Write32(data, 12, value);
        }
        public void SetFrameSendOffset(uint value)
        {
            BufferManager.Write32(data, 28, value);
        }
        /// <summary>
        /// Writes the whole 16-bit tag word at offset 38, the word that IOCRStruct fills piece by
        /// piece with its VLAN ID and user priority setters.
        /// </summary>
        public void SetIOCRTAGHeader(int value)
        {
            BufferManager.Write16(data, 38, value);
        }
    }
    /// <summary>
    /// IOCR block with a 40-byte header, followed by sub-blocks that ToByteArray appends in order.
    /// </summary>
    internal class IOCRStruct 
    {
        /// <summary>The versions of the IOCR block.</summary>
        internal enum IoCrBlockVersion
        {
            IOCRBlockVersion1_0 = 0x0100
        }

        /// <summary>The ethertype of the IOCR frames (RT: the PROFINET ethertype).</summary>
        internal enum EtherType
        {
            RT = 0x8892
        }

        /// <summary>The VLAN priority of the IOCR frames.</summary>
        internal const int IOCRUserPriority = 6;

        private byte[] data = new byte[40];
        private IList<byte[]> listIOCRSubblocks = new List<byte[]>();

        public IOCRStruct()
        {}

        /// <summary>
        /// Everything after byte 40 is kept as one sub-block, so after parsing
        /// GetIoCrSubBlockStruct(0) is the only valid index; an input of exactly 40 bytes has none.
        /// </summary>
        public IOCRStruct(byte[] _data)
        {
            Array.Copy(_data, 0, data, 0, 40);
            if (_data.Length > 40)
            {
                byte[] subBlock = new byte[_data.Length - 40];
                Array.Copy(_data, 40, subBlock, 0, _data.Length - 40);
                listIOCRSubblocks.Add(subBlock);
            }
        }

        /// <summary>
        /// Parses the stored bytes into a new wrapper on each call.
        /// </summary>
        public IOCRSubblockStruct GetIoCrSubBlockStruct(int idx)
        {
            return new IOCRSubblockStruct(listIOCRSubblocks[idx]);
        }

        public byte[] ToByteArray
        {
            get 
            {
                List<byte> iocrBlock = new List<byte>();
                iocrBlock.AddRange(data);
                foreach (byte[] subBlock  in listIOCRSubblocks)
                {
                    iocrBlock.AddRange(subBlock);
                }
                return iocrBlock.ToArray();
            }
        }

        /// <summary>
        /// Writes the entry at the offset held in BlockLength before raising it, so the write needs
        /// the old length as its start. Swapping the two steps would place the entry after the new
        /// end.
        /// </summary>
        public void SetIOCREntry(byte[] subblock)
        {
            BufferManager.WriteBuffer(data, BlockLength, subblock);
            BlockLength = BlockLength + subblock.Length;
        }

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

        public int IOCRType
        {
            get { return BufferManager.Read16(data, 4); }
            set { BufferManager.Write16(data, 4, value); }
        }

        public int IOCRReference
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }

        public int Ethertype
        {
            get { return BufferManager.Read16(data, 8); }
            set { BufferManager.Write16(data, 8, value); }
        }

        public int ReductionRatio
        {
            get { return BufferManager.Read16(data, 22); }
            set { BufferManager.Write16(data, 22, value); }
        }

        public int WatchDogFactor
        {
            get { return BufferManager.Read16(data, 32); }
            set { BufferManager.Write16(data, 32, value); }
        }

        public void SetIOCRProperties(uint value)
        {
            BufferManager.Write32(data, 12, value);
        }
        public void SetRTClass(int value)
        {
            BufferManager.WriteBitfieldBased8(data, 15, 0, 4, value);
        }
        public void SetDataLength(int value)
        {
            BufferManager.Write16(data, 16, value);
        }
        public void SetFrameID(int value)
        {
            BufferManager.Write16(data, 18, value);
        }
        public void SetSendClockFactor(int value)
        {
            BufferManager.Write16(data, 20, value);
        }
        public void SetPhase(int value)
        {
            BufferManager.Write16(data, 24, value);
        }
        public void SetSequence(int value)
        {
            BufferManager.Write16(data, 26, value);
        }
        public void SetFrameSendOffset(uint value)
        {
            BufferManager.Write32(data, 28, value);
        }
        public void SetDataHoldFactor(int value)
        {
            BufferManager.Write16(data, 34, value);
        }
        /// <summary>
        /// The VLAN ID and the user priority share the 16-bit word at offset 38, written as
        /// separate bitfields so one setter leaves the other field in place.
        /// </summary>
        public void SetIOCRVLANID(int value)
        {
            BufferManager.WriteBitfieldBased16(data, 38, 0, 12, value);
        }
        public void SetIOCRUserPriority(int value)
        {
            BufferManager.WriteBitfieldBased16(data, 38, 13, 3, value);
        }

        /// <summary>
        /// Reads BlockLength from the header and adds the sub-block size. A fresh instance starts
        /// at 0, so adding a 20-byte sub-block gives 20.
        /// </summary>
        public void AddSubblock(byte[] subblock)
        {
            listIOCRSubblocks.Add(subblock);
            BlockLength = BlockLength + subblock.Length;
        }
    }

    /// <summary>
    /// IOCR sub-block with a 20-byte header and API sub-blocks; APICount is kept in the header but
    /// only changed through its setter.
    /// </summary>
    internal class IOCRSubblockStruct 
    {
        private byte[] data = new byte[20];
        private IList<byte[]> listAPISubblocks = new List<byte[]>();
        private int blockLength = 20;

        public IOCRSubblockStruct()
        {}

        public IOCRSubblockStruct(byte[] _data)
        {
            Array.Copy(_data, 0, data, 0, 20);
            // The rest of the input after the header always becomes one API sub-block, even when
            // it is empty, so a 20-byte input still stores a zero-length entry at index 0; input
            // under 20 bytes throws.
            byte[] apiSubBlock = new byte[_data.Length - 20];
            Array.Copy(_data, 20, apiSubBlock, 0, _data.Length - 20);
            listAPISubblocks.Add(apiSubBlock);
        }

        public IOCRAPISubblockStruct GetApiSubBlock(int idx)
        {
            return new IOCRAPISubblockStruct(listAPISubblocks[idx]);
        }

        public byte[] ToByteArray
        {
            get
            {
                List<byte> iocrSubblock = new List<byte>();
                iocrSubblock.AddRange(data);
                foreach (byte[] subBlock in listAPISubblocks)
                {
                    iocrSubblock.AddRange(subBlock);
                }
                return iocrSubblock.ToArray();
            }
        }

        public uint KRAMOffset
        {
            get { return BufferManager.Read32(data, 0); }
            set { BufferManager.Write32(data, 0, value); }
        }
        
        public int APICount
        {
            get { return BufferManager.Read16(data, 18); }
            set { BufferManager.Write16(data, 18, value); }
        }

        /// <summary>
        /// Grows the list and the private length counter only; APICount in the header must be set
        /// separately to match.
        /// </summary>
        public void AddAPI(byte[] subblock)
        {
            listAPISubblocks.Add(subblock);
            blockLength += subblock.Length;
        }
    }
}
