// Stand-in for the host framework: Siemens.Automation.Utilities.Binary, an unchangeable run of bytes, and the writer
// that builds one.
using System;
using System.IO;

namespace Siemens.Automation.Utilities
{
    public sealed class Binary
    {
        private readonly byte[] m_Bytes;

        public Binary(byte[] bytes)
        {
            m_Bytes = bytes ?? new byte[0];
        }

        /// <summary>The run of no bytes.</summary>
        public static readonly Binary Empty = new Binary(new byte[0]);

        /// <summary>A writer that appends values (little-endian) and gives the bytes written as a Binary.</summary>
        public static IBinaryWriter CreateWriter()
        {
            return new Writer();
        }

        public int Length => m_Bytes.Length;

        public bool IsEmpty => m_Bytes.Length == 0;

        /// <summary>The bytes (a copy).</summary>
        public byte[] Bytes => ToArray();

        /// <summary>A reader that takes the values (little-endian) from the start on.</summary>
        public IBinaryReader CreateReader()
        {
            return new Reader(m_Bytes);
        }

        /// <summary>A copy of the bytes.</summary>
        public byte[] ToArray()
        {
            return (byte[])m_Bytes.Clone();
        }

        private sealed class Writer : IBinaryWriter
        {
            private readonly MemoryStream m_Stream = new MemoryStream();

            public void AppendInt32(int value)
            {
                AppendLittleEndian(BitConverter.GetBytes(value));
            }

            public void AppendInt16(short value)
            {
                AppendLittleEndian(BitConverter.GetBytes(value));
            }

            public void AppendUInt16(ushort value)
            {
                AppendLittleEndian(BitConverter.GetBytes(value));
            }

            public void AppendByte(byte value)
            {
                m_Stream.WriteByte(value);
            }

            public void AppendBytes(byte[] values)
            {
                m_Stream.Write(values, 0, values.Length);
            }

            private void AppendLittleEndian(byte[] bytes)
            {
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytes);
                }
                m_Stream.Write(bytes, 0, bytes.Length);
            }

            public Binary ToBinary()
            {
                return m_Stream.Length == 0 ? Empty : new Binary(m_Stream.ToArray());
            }
        }

        private sealed class Reader : IBinaryReader
        {
            private readonly byte[] m_Bytes;
            private int m_Position;

            public Reader(byte[] bytes)
            {
                m_Bytes = bytes;
            }

            public int ReadInt32()
            {
                return BitConverter.ToInt32(Take(4), 0);
            }

            public byte ReadByte()
            {
                return Take(1)[0];
            }

            public byte[] ReadBytes()
            {
                return Take(m_Bytes.Length - m_Position);
            }

            /// <summary>The next bytes (little-endian values turned to the machine's order); past the end an InvalidOperationException.</summary>
            private byte[] Take(int count)
            {
                if (m_Position + count > m_Bytes.Length)
                {
                    throw new InvalidOperationException("Read past the end of the binary.");
                }
                var bytes = new byte[count];
                Array.Copy(m_Bytes, m_Position, bytes, 0, count);
                m_Position += count;
                if (count > 1 && !BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytes);
                }
                return bytes;
            }
        }
    }
}
