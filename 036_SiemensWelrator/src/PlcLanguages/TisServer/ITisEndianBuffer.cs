namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis endian buffer of the PLC languages (named by AddInfoManager, DebugValueDependencyResolver, EndianBufferValueReader):
    /// bytes read from a position that each read moves on.
    /// </summary>
    public interface ITisEndianBuffer
    {
        /// <summary>The bytes written so far, or the bytes to read.</summary>
        byte[] Buffer { get; set; }

        /// <summary>The position of the next read or write.</summary>
        int Pos { get; set; }

        void WriteInt8(sbyte value);

        byte ReadUInt8();

        void WriteUInt8(byte value);

        void WriteUInt16(ushort value);

        void WriteUInt32(uint value);

        void WriteUInt64(ulong value);

        void WriteByteArray(byte[] value);
        /// <summary>The bytes from the position to the end.</summary>
        int RemainingBytes { get; }
        sbyte ReadInt8();
        short ReadInt16();
        int ReadInt32();
        long ReadInt64();

        ushort ReadUInt16();

        uint ReadUInt32();

        ulong ReadUInt64();
        float ReadFloat32();
        double ReadDouble64();
        byte[] ReadByteArray(int byteCount);
    }
}
