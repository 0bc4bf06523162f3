/*
 * Overlays eleven value fields at byte offset 0 in one 8-byte explicit-layout struct, so every
 * field shares the same memory and writing through one property changes what all the others read.
 * A value can be stored as one type and read back as another to get at its raw bits, for example
 * writing Uint64Val and then reading IntVal or ByteVal. On a little-endian platform, the narrower
 * fields see the least significant bytes of the 64-bit value. FloatVal is the exception: it
 * converts through the double field instead of sharing bits with a 32-bit float.
 */
using System.Runtime.InteropServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>[...]</summary>
    /// <b>[...]</b>
    [StructLayout(LayoutKind.Explicit)]
    public struct ParserAll64Bit
    {
        // [...]
        [FieldOffset(0)]
        private ulong m_Uint64Val;
        // [...]
        [FieldOffset(0)]
        private long m_Int64Val;
        // [...]
        [FieldOffset(0)]
        private double m_Double;
        // [...]
        [FieldOffset(0)]
        private float m_Float_32BitMode;
        // [...]
        [FieldOffset(0)]
        private int m_IntVal;
        // [...]
        [FieldOffset(0)]
        private uint m_UIntVal;
        // [...]
        [FieldOffset(0)]
        private short m_ShortVal;
        // [...]
        [FieldOffset(0)]
        private ushort m_UShortVal;
        // [...]
        [FieldOffset(0)]
        private byte m_ByteVal;
        // [...]
        [FieldOffset(0)]
        private char m_CharVal;
        // [...]
        [FieldOffset(0)]
        private bool m_BoolVal;

        /// <summary>[...]</summary>
        public ulong Uint64Val
        {
            get
            {
                // Returns all eight shared bytes, whichever property last wrote them.
                return m_Uint64Val;
            }
            set
            {
                // Overwrites all eight bytes, so every narrower view now reads a slice of this
                // value.
                m_Uint64Val = value;
            }
        }

        /// <summary>[...]</summary>
        public long Int64Val
        {
            get
            {
                // Same bits as Uint64Val read as two's complement; for example, ulong.MaxValue
                // reads as -1.
                return m_Int64Val;
            }
            set
            {
                m_Int64Val = value;
            }
        }

        /// <summary>[...]</summary>
        public double DoubleVal
        {
            get
            {
                // Reads the eight bytes as an IEEE 754 double, so an integer stored earlier comes
                // back as its bit pattern, not its numeric value.
                return m_Double;
            }
            set
            {
                m_Double = value;
            }
        }

        /// <summary>[...]</summary>
        public int IntVal
        {
            get
            {
                // Reads only the first four bytes, the low 32 bits on little-endian; writing
                // 0x1_0000_0005 through Uint64Val reads back 5 here.
                return m_IntVal;
            }
            set
            {
                m_IntVal = value;
            }
        }

        /// <summary>[...]</summary>
        public uint UIntVal
        {
            get
            {
                // Same four bytes as IntVal, read as unsigned, so an IntVal of -1 reads back as
                // 4294967295.
                return m_UIntVal;
            }
            set
            {
                m_UIntVal = value;
            }
        }

        /// <summary>[...]</summary>
        public float FloatVal
        {
            get
            {
                // Narrows the double field to float rather than reinterpreting bits, so a value
                // set through FloatVal reads back exactly, but a value set through
                // FloatVal_32BitMode does not.
                return (float)m_Double;
            }
            set
            {
                // Widens to double and writes all eight bytes, unlike FloatVal_32BitMode, which
                // writes four.
                m_Double = value;
            }
        }

        /// <summary>[...]</summary>
        public float FloatVal_32BitMode
        {
            get
            {
                // Reinterprets the first four bytes as an IEEE 754 single, giving a different
                // number than FloatVal after the same write.
                return m_Float_32BitMode;
            }
            set
            {
                // Writes only four bytes; the upper four bytes keep whatever an earlier 64-bit
                // write left there.
                m_Float_32BitMode = value;
            }
        }

        /// <summary>[...]</summary>
        public short ShortVal
        {
            get
            {
                return m_ShortVal;
            }
            set
            {
                m_ShortVal = value;
            }
        }

        /// <summary>[...]</summary>
        public ushort UShortVal
        {
            get
            {
                return m_UShortVal;
            }
            set
            {
                m_UShortVal = value;
            }
        }

        /// <summary>[...]</summary>
        public byte ByteVal
        {
            get
            {
                // Lowest byte only; a UIntVal of 0x1FF reads back 0xFF on little-endian.
                return m_ByteVal;
            }
            set
            {
                m_ByteVal = value;
            }
        }

        /// <summary>[...]</summary>
        public char CharVal
        {
            get
            {
                // First two bytes read as a UTF-16 code unit, sharing storage with UShortVal.
                return m_CharVal;
            }
            set
            {
                m_CharVal = value;
            }
        }

        /// <summary>[...]</summary>
        public bool BoolVal
        {
            get
            {
                // Reads the first byte as a bool, so any nonzero low byte counts as set.
                return m_BoolVal;
            }
            set
            {
                m_BoolVal = value;
            }
        }
    }
}
