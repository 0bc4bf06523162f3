namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis endian buffer of the PLC languages (named by AddInfoManager, DebugValueDependencyResolver, EndianBufferValueReader).
    /// </summary>
    public interface ITisEndianBuffer
    {
        byte[] Buffer { get; set; }

        /// <summary>The position of the next read or write in <see cref="Buffer"/>.</summary>
        int Pos { get; set; }

        byte ReadUInt8();

        ushort ReadUInt16();

        uint ReadUInt32();

        ulong ReadUInt64();

        void WriteUInt8(byte value);

        void WriteUInt16(ushort value);

        void WriteUInt32(uint value);

        void WriteUInt64(ulong value);

        void WriteByteArray(byte[] value);
    }
}
