// Stand-in for the host framework: Siemens.Automation.Utilities.Binary, an unchangeable run of bytes, and the writer
// that builds one.
using System;
using System.IO;

namespace Siemens.Automation.Utilities
{
    public sealed class Binary
    {
        private readonly byte[] m_Bytes;

        private Binary(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        /// <summary>The run of no bytes.</summary>
        public static readonly Binary Empty = new Binary(new byte[0]);

        /// <summary>A writer that appends values (little-endian) and gives the bytes written as a Binary.</summary>
        public static IBinaryWriter CreateWriter()
        {
            return new Writer();
        }

        public int Length => m_Bytes.Length;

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
                byte[] bytes = BitConverter.GetBytes(value);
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
    }
}
