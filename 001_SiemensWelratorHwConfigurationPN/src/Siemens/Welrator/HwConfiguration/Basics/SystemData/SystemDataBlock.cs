using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>
    /// A system data block read from its binary. The header (36 bytes, numbers big-endian): sync mark 0x7070, system
    /// version, attribute, language, block type, number, total length, password, two 6-byte timestamps, the lengths of
    /// section 2, section 3, the local data and section 1; then the sections 1, 2 and 3; then the trailer (36 bytes):
    /// producer, family and block names (8 bytes each), version, a reserved byte, the checksum (little-endian), the CPU
    /// type (4 bytes), signature and a reserved word.
    /// </summary>
    internal sealed class SystemDataBlock : ISystemDataBlock
    {
        private const ushort c_SyncPattern = 0x7070;
        private const int c_HeaderSize = 36;
        private const int c_TrailerSize = 36;

        private readonly byte[] m_Binary;

        internal SystemDataBlock(byte[] binary)
        {
            if (binary == null)
            {
                throw new ArgumentNullException(nameof(binary));
            }
            if (binary.Length < c_HeaderSize + c_TrailerSize)
            {
                throw new ArgumentException("A system data block has at least " + (c_HeaderSize + c_TrailerSize) + " bytes, this binary " + binary.Length + ".", nameof(binary));
            }
            m_Binary = binary;
            var reader = new BlobCreator(binary);
            if ((ushort)reader.DeSerializeShort() != c_SyncPattern)
            {
                throw new ArgumentException("The binary does not start with the sync mark of a system data block.", nameof(binary));
            }
            SystemVersion = reader.DeSerializeByte();
            Attribute = reader.DeSerializeByte();
            Language = reader.DeSerializeByte();
            BlockType = reader.DeSerializeByte();
            Number = (ushort)reader.DeSerializeShort();
            TotalLength = (uint)reader.DeSerializeInt();
            Password = (uint)reader.DeSerializeInt();
            Timestamp1 = reader.DeSerializeByteArrayOfKnownSize(6);
            Timestamp2 = reader.DeSerializeByteArrayOfKnownSize(6);
            LengthSection2 = (ushort)reader.DeSerializeShort();
            LengthSection3 = (ushort)reader.DeSerializeShort();
            LengthLocalData = (ushort)reader.DeSerializeShort();
            LengthSection1 = (ushort)reader.DeSerializeShort();
            if (TotalLength > ushort.MaxValue)
            {
                // The 16-bit field can't hold the section 3 of a large block: it is the rest of the block.
                LengthSection3 = TotalLength - c_HeaderSize - c_TrailerSize - LengthSection1 - LengthSection2;
            }
            if ((long)c_HeaderSize + LengthSection1 + LengthSection2 + LengthSection3 + c_TrailerSize > binary.Length)
            {
                throw new ArgumentException("The sections of system data block " + Number + " reach past the end of its binary.", nameof(binary));
            }
            Section1 = reader.DeSerializeByteArrayOfKnownSize((int)LengthSection1);
            reader.Index += (int)LengthSection2;
            Section3 = reader.DeSerializeByteArrayOfKnownSize((int)LengthSection3);
            ProducerName = reader.DeSerializeByteArrayOfKnownSize(8);
            BlockFamilyName = reader.DeSerializeByteArrayOfKnownSize(8);
            BlockName = reader.DeSerializeByteArrayOfKnownSize(8);
            Version = reader.DeSerializeByte();
            reader.Index++;
            reader.BigEndian = false;
            Checksum = (ushort)reader.DeSerializeShort();
            CpuType = reader.DeSerializeByteArrayOfKnownSize(4);
        }

        public int Number { get; }

        public byte[] Binary => m_Binary;

        public byte SystemVersion { get; }

        public byte Attribute { get; }

        public byte Language { get; }

        public byte BlockType { get; }

        public uint Password { get; }

        public byte[] Timestamp1 { get; }

        public byte[] Timestamp2 { get; }

        public ushort LengthLocalData { get; }

        public byte[] ProducerName { get; }

        public byte[] BlockFamilyName { get; }

        public byte[] BlockName { get; }

        public byte Version { get; }

        public ushort Checksum { get; }

        public byte[] CpuType { get; }

        public byte[] Section1 { get; }

        public byte[] Section3 { get; }

        public uint LengthSection1 { get; }

        public uint LengthSection2 { get; }

        public uint LengthSection3 { get; }

        public uint TotalLength { get; }

        /// <summary>
        /// The parameter block that leads Section1 of a block numbered 1000 and above: its length in bytes (4 bytes, itself
        /// included), the module type and the content (2 bytes each), numbers big-endian as in the block header (Guess:
        /// nothing in the tree gives this layout; it follows the interface's names).
        /// </summary>
        public ISystemDataBlockExtendedHeader GetExtendedHeader()
        {
            if (Number < 1000 || Section1.Length < 8)
            {
                throw new InvalidOperationException("System data block " + Number + " has no extended header.");
            }
            var reader = new BlobCreator(Section1);
            var header = new ExtendedHeader((uint)reader.DeSerializeInt(), (ushort)reader.DeSerializeShort(), (ushort)reader.DeSerializeShort());
            if (header.ParameterBlockLength < 8 || header.ParameterBlockLength > Section1.Length)
            {
                throw new InvalidOperationException("The parameter block of system data block " + Number + " does not fit its Section1.");
            }
            return header;
        }

        private sealed class ExtendedHeader : ISystemDataBlockExtendedHeader
        {
            internal ExtendedHeader(uint parameterBlockLength, ushort moduleType, ushort sdbContent)
            {
                ParameterBlockLength = parameterBlockLength;
                ModuleType = moduleType;
                SdbContent = sdbContent;
            }

            public uint ParameterBlockLength { get; }

            public ushort ModuleType { get; }

            public ushort SdbContent { get; }
        }
    }
}
