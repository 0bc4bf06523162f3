namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis endian buffer of the PLC languages (named by AddInfoManager, DebugValueDependencyResolver, EndianBufferValueReader):
    /// bytes read from a position that each read moves on.
    /// </summary>
    public interface ITisEndianBuffer
    {
        /// <summary>The position of the next byte read.</summary>
        int Pos { get; set; }

        /// <summary>The bytes from the position to the end.</summary>
        int RemainingBytes { get; }

        byte ReadUInt8();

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
