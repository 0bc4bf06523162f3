/*
 * Reads values from an ITisEndianBuffer while tracking a bit offset inside the byte at the
 * buffer's position. Bool reads take one bit at a time and step Pos back until all eight bits are
 * used, so a partly read byte stays current. Every wider read requires a bit offset of zero and
 * enough remaining bytes, then calls the buffer's typed read, which sets the byte order. Tell,
 * Available and Seek give positions in bits as Pos * 8 + bit offset.
 */
using Siemens.Welrator.PlcLanguages.TisServer;
using System;

namespace Siemens.Welrator.Lang.ValueFormatting
{
    public class EndianBufferValueReader : IValueReader
    {
        /// <summary>
        /// Bit index 0 to 7 within the byte at Pos. Zero means reads are byte-aligned.
        /// </summary>
        private uint m_BitOffset;
        private readonly ITisEndianBuffer m_EndianBuffer;

        public EndianBufferValueReader(ITisEndianBuffer endianBuffer)
        {
            m_EndianBuffer = endianBuffer;
        }

        ///<inheritdoc />
        public bool ReadBool()
        {
            // One byte is enough even in the middle of a byte, because ReadBool keeps Pos on the
            // partly read byte.
            if (m_EndianBuffer.RemainingBytes < 1)
            {
                throw new EndOfBufferException();
            }

            // Bits are numbered from the least significant one. For byte 0x05, successive calls
            // return true, false, true.
            bool value = (m_EndianBuffer.ReadUInt8() >> (int)m_BitOffset & 1) != 0;

            // Once bit 7 is read the offset wraps to 0 and Pos keeps its advance. For any other
            // bit, Pos is stepped back so the next call rereads the same byte.
            m_BitOffset++;
            if (m_BitOffset >= 8)
            {
                m_BitOffset = 0;
            }
            else
            {
                m_EndianBuffer.Pos--;
            }

            return value;
        }

        ///<inheritdoc />
        public byte ReadByte()
        {
            // This and every wider read fail after a partial run of ReadBool calls. The caller
            // must finish the byte with eight bool reads or Seek to a multiple of 8.
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }
            if (m_EndianBuffer.RemainingBytes < 1)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadUInt8();
        }

        ///<inheritdoc />
        public sbyte ReadSByte()
        {
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < 1)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadInt8();
        }

        ///<inheritdoc />
        public short ReadInt16()
        {
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < 2)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadInt16();
        }

        ///<inheritdoc />
        public int ReadInt32()
        {
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < 4)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadInt32();
        }

        ///<inheritdoc />
        public long ReadInt64()
        {
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < 8)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadInt64();
        }

        ///<inheritdoc />
        public ushort ReadUInt16()
        {
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < 2)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadUInt16();
        }

        ///<inheritdoc />
        public uint ReadUInt32()
        {
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < 4)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadUInt32();
        }

        ///<inheritdoc />
        public ulong ReadUInt64()
        {
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < 8)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadUInt64();
        }

        ///<inheritdoc />
        public float ReadFloat()
        {
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < 4)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadFloat32();
        }

        ///<inheritdoc />
        public double ReadDouble()
        {
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < 8)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadDouble64();
        }

        /// <summary>
        /// Public on this class only. A count of zero or less is rejected before the alignment and
        /// length checks.
        /// </summary>
        public byte[] ReadBytes(int byteCount)
        {
            if (byteCount <= 0)
            {
                throw new ArgumentException( "invalid byteCount", nameof(byteCount));
            }
            
            if (m_BitOffset != 0)
            {
                throw new InvalidBitOffsetException();
            }

            if (m_EndianBuffer.RemainingBytes < byteCount)
            {
                throw new EndOfBufferException();
            }

            return m_EndianBuffer.ReadByteArray(byteCount);
        }

        ///<inheritdoc />
        public long Tell()
        {
            // Example: Pos 3 with bit offset 5 gives 3 * 8 + 5 = 29.
            return (m_EndianBuffer.Pos * 8) + m_BitOffset;
        }

        ///<inheritdoc />
        public long Available
        {
            get
            {
                // RemainingBytes still counts the partly read byte. Example: 2 bytes remaining at
                // bit offset 3 gives 16 - 3 = 13 bits.
                return (m_EndianBuffer.RemainingBytes * 8) - m_BitOffset;
            }
        }

        ///<inheritdoc />
        public void Rewind()
        {
            m_EndianBuffer.Pos = 0;
            m_BitOffset = 0;
        }

        ///<inheritdoc />
        public void Seek(long offset)
        {
            // Total length in bits is rebuilt from the consumed and remaining byte counts, because
            // the buffer is not asked for a length.
            long totalBitLength = (m_EndianBuffer.Pos + m_EndianBuffer.RemainingBytes) * 8;

            // An offset at or past the end is rejected, except on an empty buffer, where any
            // offset passes this check.
            if ((offset >= totalBitLength) && (totalBitLength > 0))
            {
                throw new EndOfBufferException();
            }

            // Example: offset 19 sets Pos to 2 and the bit offset to 3.
            m_EndianBuffer.Pos = (int)Math.DivRem(offset, 8L, out long remainder);
            m_BitOffset = (uint)remainder;
        }
    }
}
