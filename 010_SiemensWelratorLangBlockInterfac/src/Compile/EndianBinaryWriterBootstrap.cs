using System;
using System.IO;
using System.Text;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>Creates the endian binary writers of the data block blobs and start values.</summary>
    internal static class EndianBinaryWriterBootstrap
    {
        public static IEndianBinaryWriter CreateEndianBinaryWriter(Stream stream, bool littleEndian)
        {
            return new EndianBinaryWriter(stream, littleEndian);
        }
    }

    /// <summary>
    /// Writes the PLC's values into a stream in big- or little-endian byte order. A stream that has a
    /// length when the writer is made is a data area of that size: a value past its end throws
    /// <see cref="IndexOutOfRangeException"/>; an empty stream grows.
    /// </summary>
    internal sealed class EndianBinaryWriter : IEndianBinaryWriter
    {
        private static readonly Encoding s_CharEncoding = Encoding.GetEncoding(28591);
        private readonly Stream m_Stream;
        private readonly bool m_LittleEndian;
        private readonly long m_FixedLength;

        public EndianBinaryWriter(Stream stream, bool littleEndian)
        {
            m_Stream = stream ?? throw new ArgumentNullException(nameof(stream));
            m_LittleEndian = littleEndian;
            m_FixedLength = stream.Length;
        }

        public long Pos
        {
            get { return m_Stream.Position; }
            set { m_Stream.Position = value; }
        }

        public void WriteBool(bool value, int bitOffset)
        {
            // The bits of a byte are set one by one: the byte is read, changed and written back in place.
            long pos = Pos;
            CheckRange(1);
            int current = pos < m_Stream.Length ? m_Stream.ReadByte() : 0;
            if (current < 0)
            {
                current = 0;
            }
            int mask = 1 << (bitOffset % 8);
            current = value ? current | mask : current & ~mask;
            Pos = pos;
            m_Stream.WriteByte((byte)current);
            Pos = pos;
        }

        public void WriteInt8(sbyte value) { WriteUInt8((byte)value); }

        public void WriteUInt8(byte value)
        {
            CheckRange(1);
            m_Stream.WriteByte(value);
        }

        public void WriteInt16(short value) { WriteOrdered(BitConverter.GetBytes(value)); }

        public void WriteUInt16(ushort value) { WriteOrdered(BitConverter.GetBytes(value)); }

        public void WriteInt32(int value) { WriteOrdered(BitConverter.GetBytes(value)); }

        public void WriteUInt32(uint value) { WriteOrdered(BitConverter.GetBytes(value)); }

        public void WriteInt64(long value) { WriteOrdered(BitConverter.GetBytes(value)); }

        public void WriteFloat32(float value) { WriteOrdered(BitConverter.GetBytes(value)); }

        public void WriteDouble64(double value) { WriteOrdered(BitConverter.GetBytes(value)); }

        public void WriteChar8(char value) { WriteUInt8(s_CharEncoding.GetBytes(new[] { value })[0]); }

        public void WriteChar16(char value) { WriteUInt16(value); }

        public void WriteByteArray(byte[] value)
        {
            CheckRange(value.Length);
            m_Stream.Write(value, 0, value.Length);
        }

        /// <summary>A STRING: its maximum and actual length in a byte each, then its characters (one byte each).</summary>
        public void WriteString(byte[] value, int maxLength)
        {
            byte[] chars = value ?? new byte[0];
            int length = Math.Min(chars.Length, maxLength);
            WriteUInt8((byte)maxLength);
            WriteUInt8((byte)length);
            CheckRange(length);
            m_Stream.Write(chars, 0, length);
        }

        /// <summary>A WSTRING: its maximum and actual length in a word each, then its characters (two bytes
        /// each, high byte first, as the value reader returns them).</summary>
        public void WriteWString(byte[] value, int maxLength)
        {
            byte[] chars = value ?? new byte[0];
            int length = Math.Min(chars.Length / 2, maxLength);
            WriteUInt16((ushort)maxLength);
            WriteUInt16((ushort)length);
            for (int i = 0; i < length; i++)
            {
                WriteUInt16((ushort)((chars[2 * i] << 8) | chars[2 * i + 1]));
            }
        }

        public void WriteDateAndTime(S7DateTime value)
        {
            WriteByteArray(new[] { value.year, value.month, value.day, value.hours, value.minutes, value.seconds, value.msecs, value.ms_wd });
        }

        public void WriteDTL(S7DateLTime value)
        {
            WriteUInt16(value.year);
            WriteByteArray(new[] { value.month, value.day, value.weekday, value.hours, value.minutes, value.seconds });
            WriteUInt32(value.nanoseconds);
        }

        public void WritePointer(S7Pointer value)
        {
            WriteUInt16(value.DbNumber);
            WriteUInt32(value.Ptr);
        }

        /// <summary>An ANY pointer (ten bytes): its syntax id, data type, count, then the pointer it holds.</summary>
        public void WriteAny(S7Any value)
        {
            WriteUInt8(value.syntax_id);
            WriteUInt8(value.datatyp);
            WriteUInt16(value.count);
            WritePointer(value.pointer_val);
        }

        /// <summary>An ANY pointer to nothing: its syntax id, then zeros (ten bytes).</summary>
        public void WriteDefaultAnyCoding()
        {
            WriteByteArray(new byte[] { 0x10, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
        }

        public void Dispose()
        {
            m_Stream.Flush();
        }

        private void WriteOrdered(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian != m_LittleEndian)
            {
                Array.Reverse(bytes);
            }
            WriteByteArray(bytes);
        }

        private void CheckRange(int count)
        {
            if (m_FixedLength > 0 && Pos + count > m_FixedLength)
            {
                throw new IndexOutOfRangeException("Position " + Pos + " + " + count + " is past the end of the area (" + m_FixedLength + " bytes).");
            }
        }
    }
}
