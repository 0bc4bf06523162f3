using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.ValueFormatting
{
    /// <summary>
    /// A class to read simatic values.
    /// </summary>
    [PublicUse]
    public interface IValueReader
    {
        /// <summary>
        /// Reads the given value as bool datatype.
        /// </summary>
        /// <returns>The bool value of the buffer.</returns>
        bool ReadBool();
        /// <summary>
        /// Reads the given value as byte datatype.
        /// </summary>
        /// <returns>The byte value of the buffer.</returns>
        byte ReadByte();
        /// <summary>
        /// Reads the given value as sbyte datatype.
        /// </summary>
        /// <returns>The sbyte value of the buffer.</returns>
        sbyte ReadSByte();
        /// <summary>
        /// Reads the given value as short datatype.
        /// </summary>
        /// <returns>The short value of the buffer.</returns>
        short ReadInt16();
        /// <summary>
        /// Reads the given value as int datatype.
        /// </summary>
        /// <returns>The int value of the buffer.</returns>
        int ReadInt32();
        /// <summary>
        /// Reads the given value as long datatype.
        /// </summary>
        /// <returns>The long value of the buffer.</returns>
        long ReadInt64();
        /// <summary>
        /// Reads the given value as unsigned short datatype.
        /// </summary>
        /// <returns>The unsigned short value of the buffer.</returns>
        ushort ReadUInt16();
        /// <summary>
        /// Reads the given value as unsigned int datatype.
        /// </summary>
        /// <returns>The unsigned int value of the buffer.</returns>
        uint ReadUInt32();
        /// <summary>
        /// Reads the given value as unsigned long datatype.
        /// </summary>
        /// <returns>The unsigned long value of the buffer.</returns>
        ulong ReadUInt64();
        /// <summary>
        /// Reads the given value as float datatype.
        /// </summary>
        /// <returns>The float value of the buffer.</returns>
        float ReadFloat();
        /// <summary>
        /// Reads the given value as double datatype.
        /// </summary>
        /// <returns>The double value of the buffer.</returns>
        double ReadDouble();
        /// <summary>
        /// Rewind the buffer.
        /// </summary>
        void Rewind();
        /// <summary>
        /// Set the read pointer to the given value.
        /// </summary>
        /// <param name="offset">The offset to seek.</param>
        void Seek(long offset);
        /// <summary>
        /// Get the current read pointer.
        /// </summary>
        /// <returns>The current pointer position.</returns>
        long Tell();

        /// <summary>
        /// Get the available bytes.
        /// </summary>
        long Available { get; }
    }
}
