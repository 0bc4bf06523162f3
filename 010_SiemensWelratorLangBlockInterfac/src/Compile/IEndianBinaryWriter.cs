using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The endian binary writer, as its users call it: writes the PLC's values at a byte position of a
    /// data area, in the area's byte order.
    /// </summary>
    public interface IEndianBinaryWriter : IDisposable
    {
        /// <summary>The byte position the next value is written at.</summary>
        long Pos { get; set; }

        void WriteBool(bool value, int bitOffset);
        void WriteInt8(sbyte value);
        void WriteUInt8(byte value);
        void WriteInt16(short value);
        void WriteUInt16(ushort value);
        void WriteInt32(int value);
        void WriteUInt32(uint value);
        void WriteInt64(long value);
        void WriteFloat32(float value);
        void WriteDouble64(double value);
        void WriteChar8(char value);
        void WriteChar16(char value);
        void WriteByteArray(byte[] value);
        void WriteString(byte[] value, int maxLength);
        void WriteWString(byte[] value, int maxLength);
        void WriteDateAndTime(S7DateTime value);
        void WriteDTL(S7DateLTime value);
        void WritePointer(S7Pointer value);
        void WriteAny(S7Any value);
        void WriteDefaultAnyCoding();
    }
}
