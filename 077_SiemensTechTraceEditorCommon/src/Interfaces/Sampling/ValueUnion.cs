using System;
using System.Runtime.InteropServices;

namespace Siemens.TechTrace.Editor.Interfaces.Sampling
{
    /// <summary>
    /// One sample value: eight bytes read as any of the integer or floating-point types.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct ValueUnion
    {
        [FieldOffset(0)] public bool Bool;
        [FieldOffset(0)] public sbyte SByte;
        [FieldOffset(0)] public byte Byte;
        [FieldOffset(0)] public short Int16;
        [FieldOffset(0)] public ushort UInt16;
        [FieldOffset(0)] public int Int32;
        [FieldOffset(0)] public uint UInt32;
        [FieldOffset(0)] public long Int64;
        [FieldOffset(0)] public ulong UInt64;
        [FieldOffset(0)] public float Single;
        [FieldOffset(0)] public double Double;

        public ValueUnion(long value) : this() { Int64 = value; }
        public ValueUnion(ulong value) : this() { UInt64 = value; }
        public ValueUnion(double value) : this() { Double = value; }
        public ValueUnion(bool value) : this() { Bool = value; }

        /// <summary>Whether a reader that says so found a value (false: e.g. NaN for a type it does not know).</summary>
        [FieldOffset(8)] public bool IsValid;

        public ValueUnion(long value, bool isValid) : this(value) { IsValid = isValid; }
        public ValueUnion(ulong value, bool isValid) : this(value) { IsValid = isValid; }
        public ValueUnion(double value, bool isValid) : this(value) { IsValid = isValid; }
    }
}
