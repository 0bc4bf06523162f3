using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.Structs
{
    /// <summary>
    /// The isochronous mode data block of a PROFINET submodule (block type 0x0204): the block header, the
    /// slot and subslot, the controller application cycle factor, the time data cycle and the input and
    /// output times (with their valid times), in nanoseconds, big-endian, 32 bytes in all.
    /// </summary>
    public class IsochronModeDataBlockStruct
    {
        /// <summary>The whole block: 4 header bytes and the 28 bytes that BlockLength counts.</summary>
        public const int Size = 32;

        private readonly byte[] m_Data;

        public IsochronModeDataBlockStruct()
        {
            m_Data = new byte[Size];
            BlockType = 0x0204;
            BlockLength = Size - 4;
            BlockVersionHigh = 1;
            BlockVersionLow = 0;
        }

        /// <summary>Reads (and writes) the block in the caller's array, which holds at least <see cref="Size"/> bytes.</summary>
        public IsochronModeDataBlockStruct(byte[] data)
        {
            m_Data = data;
        }

        public int BlockType
        {
            get { return BufferManager.Read16(m_Data, 0); }
            set { BufferManager.Write16(m_Data, 0, value); }
        }

        public int BlockLength
        {
            get { return BufferManager.Read16(m_Data, 2); }
            set { BufferManager.Write16(m_Data, 2, value); }
        }

        public int BlockVersionHigh
        {
            get { return BufferManager.Read8(m_Data, 4); }
            set { BufferManager.Write8(m_Data, 4, value); }
        }

        public int BlockVersionLow
        {
            get { return BufferManager.Read8(m_Data, 5); }
            set { BufferManager.Write8(m_Data, 5, value); }
        }

        // Bytes 6 and 7 are padding.

        public int SlotNumber
        {
            get { return BufferManager.Read16(m_Data, 8); }
            set { BufferManager.Write16(m_Data, 8, value); }
        }

        public int SubSlotNumber
        {
            get { return BufferManager.Read16(m_Data, 10); }
            set { BufferManager.Write16(m_Data, 10, value); }
        }

        /// <summary>The controller application cycle factor.</summary>
        public int CACF
        {
            get { return BufferManager.Read16(m_Data, 12); }
            set { BufferManager.Write16(m_Data, 12, value); }
        }

        /// <summary>The time data cycle, in units of 31.25 microseconds (the send clock factor).</summary>
        public int TDC
        {
            get { return BufferManager.Read16(m_Data, 14); }
            set { BufferManager.Write16(m_Data, 14, value); }
        }

        /// <summary>The time the inputs are read before the cycle starts.</summary>
        public uint TI
        {
            get { return BufferManager.Read32(m_Data, 16); }
            set { BufferManager.Write32(m_Data, 16, value); }
        }

        /// <summary>The time the outputs are written after the cycle starts.</summary>
        public uint TO
        {
            get { return BufferManager.Read32(m_Data, 20); }
            set { BufferManager.Write32(m_Data, 20, value); }
        }

        public uint T_InputValid
        {
            get { return BufferManager.Read32(m_Data, 24); }
            set { BufferManager.Write32(m_Data, 24, value); }
        }

        public uint T_OutputValid
        {
            get { return BufferManager.Read32(m_Data, 28); }
            set { BufferManager.Write32(m_Data, 28, value); }
        }

        /// <summary>A copy of the block's <see cref="Size"/> bytes.</summary>
        public byte[] ToByteArray()
        {
            return BufferManager.ReadBuffer(m_Data, 0, Size);
        }
    }
}
