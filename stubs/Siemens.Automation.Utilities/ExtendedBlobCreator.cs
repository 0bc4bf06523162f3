// Stand-in for the host framework: writes values one after another into a blob, and reads them back in the same
// order and of the same types (versions, numbers, flags, texts, byte arrays).
using System;
using System.IO;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.Utilities
{
    public class ExtendedBlobCreator
    {
        private readonly MemoryStream m_Stream;
        private readonly BinaryWriter m_Writer;
        private readonly BinaryReader m_Reader;

        /// <summary>An empty blob to write to.</summary>
        public ExtendedBlobCreator()
        {
            m_Stream = new MemoryStream();
            m_Writer = new BinaryWriter(m_Stream);
        }

        /// <summary>A blob to read from its start.</summary>
        public ExtendedBlobCreator(CoreBlob blob)
        {
            m_Stream = new MemoryStream(blob?.ReadToArray() ?? new byte[0]);
            m_Reader = new BinaryReader(m_Stream);
        }

        /// <summary>Whether a value is left to read.</summary>
        public bool CanDeserialize => m_Reader != null && m_Stream.Position < m_Stream.Length;

        public void Serialize(Version value)
        {
            m_Writer.Write(value.Major);
            m_Writer.Write(value.Minor);
            m_Writer.Write(Math.Max(value.Build, 0));
            m_Writer.Write(Math.Max(value.Revision, 0));
        }

        public void Serialize(int value) => m_Writer.Write(value);

        public void Serialize(bool value) => m_Writer.Write(value);

        /// <summary>Writes the text (null as a missing text).</summary>
        public void Serialize(string value)
        {
            m_Writer.Write(value != null);
            if (value != null)
                m_Writer.Write(value);
        }

        /// <summary>Writes the length (-1 for null), then the bytes.</summary>
        public void Serialize(byte[] value)
        {
            m_Writer.Write(value?.Length ?? -1);
            if (value != null)
                m_Writer.Write(value);
        }

        /// <summary>Reads the next value, of the type it was written as.</summary>
        public T DeSerialize<T>()
        {
            object value;
            if (typeof(T) == typeof(Version))
                value = new Version(m_Reader.ReadInt32(), m_Reader.ReadInt32(), m_Reader.ReadInt32(), m_Reader.ReadInt32());
            else if (typeof(T) == typeof(int))
                value = m_Reader.ReadInt32();
            else if (typeof(T) == typeof(bool))
                value = m_Reader.ReadBoolean();
            else if (typeof(T) == typeof(string))
                value = m_Reader.ReadBoolean() ? m_Reader.ReadString() : null;
            else if (typeof(T) == typeof(byte[]))
            {
                int length = m_Reader.ReadInt32();
                value = length < 0 ? null : m_Reader.ReadBytes(length);
            }
            else
                throw new NotSupportedException("Values of type " + typeof(T) + " are not kept in a blob.");
            return (T)value;
        }

        /// <summary>The blob of the values written.</summary>
        public CoreBlob ToBlob()
        {
            m_Writer.Flush();
            return new CoreBlob(m_Stream.ToArray());
        }
    }
}
