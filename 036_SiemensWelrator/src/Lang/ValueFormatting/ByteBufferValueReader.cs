using System;
using System.Linq;

namespace Siemens.Welrator.Lang.ValueFormatting
{
    /// <summary>
    /// IValueReader implementation that operates on a byte array
    /// </summary>
    public class ByteBufferValueReader : IValueReader
    {
        private readonly byte[] m_Buffer;
        /// <summary>
        /// Both the end and the cursor count bits, not bytes. A 3-byte buffer gives an end of 24.
        /// </summary>
        private readonly long m_End;
        private readonly bool m_ReverseBytes;

        private long m_Cursor;

        private static readonly byte[] s_True = { 1 };
        private static readonly byte[] s_False = { 0 };

        /// <summary>
        /// Initializes a new instance of the <see cref="ByteBufferValueReader" /> class.
        /// </summary>
        /// <param name="buffer">The buffer by which the value reader is initialized.</param>
        public ByteBufferValueReader(byte[] buffer)
            : this (buffer, BitConverter.IsLittleEndian ? Endianness.LittleEndian : Endianness.BigEndian)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ByteBufferValueReader" /> class.
        /// </summary>
        /// <param name="buffer">The buffer by which the value reader is initialized.</param>
        /// <param name="endianness">The endianness.</param>
        public ByteBufferValueReader(byte[] buffer, Endianness endianness)
        {
            m_Buffer = buffer ?? throw new ArgumentNullException("buffer");

            m_Cursor = 0;
            // The 8L widening keeps the bit count from overflowing int for large buffers.
            m_End = buffer.Length * 8L;
            // Reversal is needed only when the requested order differs from the machine order. The
            // one-argument constructor therefore never reverses.
            m_ReverseBytes = BitConverter.IsLittleEndian != endianness.IsLittleEndian();
        }

        /// <summary>
        /// Creates a new value reader from a boolean value.
        /// </summary>
        /// <param name="value">The boolean value.</param>
        /// <returns>The newly create buffer value reader.</returns>
        public static ByteBufferValueReader FromBool(bool value)
        {
            return new ByteBufferValueReader(value ? s_True : s_False);
        }

        /// <summary>
        ///  Reads a Boolean value from the current stream and advances the current position of the bit-sequence by one bit.
        /// </summary>
        /// <returns>
        ///  A bool read from the buffer.
        /// </returns>
        /// <exception cref="EndOfBufferException">Reached end of buffer</exception>
        public bool ReadBool()
        {
            if (IsOutOfRange(1))
            {
                throw new EndOfBufferException();
            }

            uint pos = GetPos(out byte bitPos);
            byte b = m_Buffer[pos];
            m_Cursor++;

            // Bits are numbered from the least significant end. A cursor of 11 reads bit 3 of byte
            // 1.
            return ((b >> bitPos) & 1) != 0;
        }

        /// <summary>
        /// Reads the byte.
        /// </summary>
        /// <returns></returns>
        public byte ReadByte()
        {
            if (IsOutOfRange(8))
            {
                throw new EndOfBufferException();
            }

            uint pos = GetPos(out byte bitPos);
            if (bitPos != 0)
            {
                // Whole-byte reads require a byte-aligned cursor. After three ReadBool calls this
                // throws until the cursor is aligned again.
                throw new InvalidBitOffsetException();
            }
            m_Cursor += 8;

            return m_Buffer[pos];
        }

        /// <summary>
        /// Reads the signed byte.
        /// </summary>
        /// <returns></returns>
        public sbyte ReadSByte() => (sbyte)ReadByte();

        /// <summary>
        /// Reads the int16.
        /// </summary>
        /// <returns></returns>
        public short ReadInt16() => BitConverter.ToInt16(ReadBytes(2), 0);

        /// <summary>
        /// Reads the int32.
        /// </summary>
        /// <returns></returns>
        public int ReadInt32() => BitConverter.ToInt32(ReadBytes(4), 0);

        /// <summary>
        /// Reads the int64.
        /// </summary>
        /// <returns></returns>
        public long ReadInt64() => BitConverter.ToInt64(ReadBytes(8), 0);

        /// <summary>
        /// Reads the u int16.
        /// </summary>
        /// <returns></returns>
        public ushort ReadUInt16() => BitConverter.ToUInt16(ReadBytes(2), 0);

        /// <summary>
        /// Reads the u int32.
        /// </summary>
        /// <returns></returns>
        public uint ReadUInt32() => BitConverter.ToUInt32(ReadBytes(4), 0);

        /// <summary>
        /// Reads the u int64.
        /// </summary>
        /// <returns></returns>
        public ulong ReadUInt64() => BitConverter.ToUInt64(ReadBytes(8), 0);

        /// <summary>
        /// Reads the float.
        /// </summary>
        /// <returns></returns>
        public float ReadFloat() => BitConverter.ToSingle(ReadBytes(4), 0);

        /// <summary>
        /// Reads the double.
        /// </summary>
        /// <returns></returns>
        public double ReadDouble() => BitConverter.ToDouble(ReadBytes(8), 0);

        /// <summary>
        /// Tell the position of the cursor.
        /// </summary>
        /// <returns></returns>
        public long Tell() => m_Cursor;

        /// <summary>
        /// Gets the number of unread bits.
        /// </summary>
        /// <value>
        /// The number of unread bits.
        /// </value>
        public long Available => m_End - m_Cursor;
        /// <summary>
        /// Positions the cursor to the begin offset of the buffer.
        /// </summary>
        public void Rewind() => Seek(0);

        /// <summary>
        /// Moves the cursor to the specified bit position.
        /// Raises an exception if the position is out of bounds.
        /// </summary>
        /// <param name="offset">The bit position in the buffer to seek to.</param>
        public void Seek(long offset)
        {
            // Only offsets at or beyond the end are rejected. When the buffer is empty, any offset
            // is accepted, and later reads then throw EndOfBufferException.
            if ((offset >= m_End) && (m_End > 0))
            {
                throw new EndOfBufferException();
            }
            m_Cursor = offset;
        }

        private uint GetPos(out byte bitPos)
        {
            // Splits the bit cursor into a byte index and a bit within that byte. A cursor of 19
            // gives byte 2, bit 3.
            long b = Math.DivRem(m_Cursor, 8L, out long remainder);
            bitPos = (byte)remainder;

            return (uint)b;
        }

        private bool IsOutOfRange(uint bitsToBeRead)
        {
            return m_Cursor + bitsToBeRead > m_End;
        }

        private byte[] ReadBytes(uint count)
        {
            // The range is checked before alignment, so a short buffer reports end of buffer even
            // when the cursor is also unaligned.
            if (IsOutOfRange(count * 8))
            {
                throw new EndOfBufferException();
            }

            uint pos = GetPos(out byte bitPos);
            if (bitPos != 0)
            {
                throw new InvalidBitOffsetException();
            }
            byte[] result = new byte[count];
            Array.Copy(m_Buffer, pos, result, 0, count);
            if (m_ReverseBytes)
            {
                // Puts the bytes into machine order so that BitConverter yields the value in the
                // requested endianness.
                Array.Reverse(result);
            }
            m_Cursor += (count * 8);

            return result;
        }
    }
}
