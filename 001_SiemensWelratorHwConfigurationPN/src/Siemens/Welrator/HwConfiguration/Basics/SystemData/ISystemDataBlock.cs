namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>A system data block (SDB) of a controller: its number (its type, e.g. 2003 for PROFINET IO) and its content.</summary>
    public interface ISystemDataBlock
    {
        int Number { get; }

        byte[] Binary { get; }

        /// <summary>The block header's fields, as the block's XDB copy takes them over.</summary>
        byte SystemVersion { get; }

        byte Attribute { get; }

        byte Language { get; }

        byte BlockType { get; }

        uint Password { get; }

        byte[] Timestamp1 { get; }

        byte[] Timestamp2 { get; }

        ushort LengthLocalData { get; }

        byte[] ProducerName { get; }

        byte[] BlockFamilyName { get; }

        byte[] BlockName { get; }

        byte Version { get; }

        ushort Checksum { get; }

        byte[] CpuType { get; }

        /// <summary>The sections of the block's content and their lengths in bytes.</summary>
        byte[] Section1 { get; }

        byte[] Section3 { get; }

        uint LengthSection1 { get; }

        uint LengthSection2 { get; }

        uint LengthSection3 { get; }

        /// <summary>The length of the whole block in bytes.</summary>
        uint TotalLength { get; }

        /// <summary>The extended header at the start of Section1 of a block numbered 1000 and above.</summary>
        ISystemDataBlockExtendedHeader GetExtendedHeader();
    }
}
