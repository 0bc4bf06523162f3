using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Writes and reads the binary blocks of the configuration data: numbers of a given width in big-endian
    /// (the default) or little-endian order, and byte arrays, at <see cref="Index"/>, which each call moves on.
    /// Writing past the end makes the blob longer; writing inside it overwrites.
    /// </summary>
    public class BlobCreator
    {
        private readonly List<byte> m_Buffer;

        public BlobCreator()
        {
            m_Buffer = new List<byte>();
        }

        /// <summary>An empty blob with room for <paramref name="capacity"/> bytes.</summary>
        public BlobCreator(int capacity)
        {
            m_Buffer = new List<byte>(capacity);
        }

        /// <summary>A blob over a copy of <paramref name="data"/>, to read from its start (or to write over).</summary>
        public BlobCreator(byte[] data)
        {
            m_Buffer = new List<byte>(data ?? throw new ArgumentNullException(nameof(data)));
        }

        /// <summary>A blob over a copy of the attribute value's bytes, to read from its start (or to write over).</summary>
        public BlobCreator(Siemens.Automation.ObjectFrame.CoreBlob blob)
            : this(blob?.ReadToArray() ?? throw new ArgumentNullException(nameof(blob)))
        {
        }

        /// <summary>Where the next value is written or read.</summary>
        public int Index { get; set; }

        /// <summary>Whether numbers are in big-endian order (most significant byte first).</summary>
        public bool BigEndian { get; set; } = true;

        public int CurrentBufferSize => m_Buffer.Count;

        public byte[] ToByteArray() => m_Buffer.ToArray();

        public void SerializeByte(byte value) => Write(value, 1);

        public void SerializeUShort(ushort value) => Write(value, 2);

        /// <summary>Writes the value at <paramref name="index"/> (e.g. a count known only later); <see cref="Index"/> stays where it is.</summary>
        public void SerializeUShort(ushort value, int index)
        {
            int current = Index;
            Index = index;
            Write(value, 2);
            Index = current;
        }

        public void SerializeInt(int value) => Write(unchecked((uint)value), 4);

        /// <summary>Writes the lowest <paramref name="length"/> bytes (1 to 8) of the value.</summary>
        public void SerializeIntExt(long value, int length)
        {
            if (length < 1 || length > 8)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }
            Write(unchecked((ulong)value), length);
        }

        public void SerializeByteArray(byte[] value)
        {
            foreach (byte b in value)
            {
                Put(b);
            }
        }

        public void SerializeShort(short value) => Write(unchecked((ushort)value), 2);

        public void SerializeUInt(uint value) => Write(value, 4);

        /// <summary>Writes the value at <paramref name="index"/> (e.g. a count known only later); <see cref="Index"/> stays where it is.</summary>
        public void SerializeUInt(uint value, int index)
        {
            int current = Index;
            Index = index;
            Write(value, 4);
            Index = current;
        }

        /// <summary>Writes the bits of the number (IEEE 754, 8 bytes).</summary>
        public void SerializeDouble(double value) => Write(unchecked((ulong)BitConverter.DoubleToInt64Bits(value)), 8);

        /// <summary>Writes one byte: 1 for true, 0 for false.</summary>
        public void SerializeBool(bool value) => Write(value ? 1UL : 0UL, 1);

        /// <summary>Writes the length of the array in <paramref name="lengthSize"/> bytes, then the array.</summary>
        public void SerializeByteArrayExt(int lengthSize, byte[] value)
        {
            SerializeIntExt(value.Length, lengthSize);
            SerializeByteArray(value);
        }

        /// <summary>Writes the text as UTF-8 after its length in two bytes.</summary>
        public void SerializeString(string value) => SerializeByteArrayExt(2, System.Text.Encoding.UTF8.GetBytes(value ?? string.Empty));

        /// <summary>The bytes as an attribute value.</summary>
        public Siemens.Automation.ObjectFrame.CoreBlob ToBlob() => new Siemens.Automation.ObjectFrame.CoreBlob(ToByteArray());

        /// <summary>Writes the object (serializable) in the binary serialization of .NET after its length in four bytes.</summary>
        public void SerializeObject(object value)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, value);
                SerializeByteArrayExt(4, stream.ToArray());
            }
        }

        /// <summary>Reads an object written by <see cref="SerializeObject"/>.</summary>
        public object DeSerializeObject()
        {
            byte[] data = DeSerializeByteArrayOfKnownSize((int)Read(4));
            using (var stream = new System.IO.MemoryStream(data))
            {
                return new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream);
            }
        }

        public byte DeSerializeByte() => (byte)Read(1);

        public double DeSerializeDouble() => BitConverter.Int64BitsToDouble(unchecked((long)Read(8)));

        public bool DeSerializeBool() => Read(1) != 0;

        /// <summary>Reads a text written by <see cref="SerializeString"/>.</summary>
        public string DeSerializeString() => System.Text.Encoding.UTF8.GetString(DeSerializeByteArrayOfKnownSize((int)Read(2)));

        public short DeSerializeShort() => unchecked((short)Read(2));

        public int DeSerializeInt() => unchecked((int)Read(4));

        public long DeSerializeLong() => unchecked((long)Read(8));

        public byte[] DeSerializeByteArrayOfKnownSize(int size)
        {
            CheckRead(size);
            byte[] result = m_Buffer.GetRange(Index, size).ToArray();
            Index += size;
            return result;
        }

        private void Write(ulong value, int length)
        {
            for (int i = 0; i < length; i++)
            {
                int shift = BigEndian ? 8 * (length - 1 - i) : 8 * i;
                Put((byte)(value >> shift));
            }
        }

        private ulong Read(int length)
        {
            CheckRead(length);
            ulong value = 0;
            for (int i = 0; i < length; i++)
            {
                int shift = BigEndian ? 8 * (length - 1 - i) : 8 * i;
                value |= (ulong)m_Buffer[Index + i] << shift;
            }
            Index += length;
            return value;
        }

        private void Put(byte value)
        {
            while (m_Buffer.Count < Index)
            {
                m_Buffer.Add(0);
            }
            if (Index < m_Buffer.Count)
            {
                m_Buffer[Index] = value;
            }
            else
            {
                m_Buffer.Add(value);
            }
            Index++;
        }

        private void CheckRead(int length)
        {
            if (Index < 0 || length < 0 || Index + length > m_Buffer.Count)
            {
                throw new InvalidOperationException(
                    "Reading " + length + " bytes at " + Index + " goes past the end of the blob (" + m_Buffer.Count + " bytes).");
            }
        }
    }
}
