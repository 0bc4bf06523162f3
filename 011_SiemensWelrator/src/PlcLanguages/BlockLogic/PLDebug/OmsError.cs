/*
 * Decodes a 64-bit OMS error code into its flags and fields by overlaying the value with a byte-,
 * word- and dword-level view in an explicit-layout union. On a little-endian machine offset 0
 * holds the least significant byte, so Byte_7 carries bits 56–63.
 */
using System;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    // Structure corresponding to the OMSErrCode
    internal struct OmsError
    {
        private Int64Union m_omsError;

        public bool Failed { get { return m_omsError.Bit_63; } }
        public bool Succeeded { get { return !m_omsError.Bit_63; } }
        public bool IsResponseExtension { get { return m_omsError.Bit_62; } }
        /// <summary>
        /// Takes the top 16 bits and masks away bits 63 and 62 (the failure and extension flags).
        /// For example, a top word of 0xC00A yields 0x000A.
        /// </summary>
        public ushort DebugInfo { get { return (ushort)(m_omsError.UShort_3 & 0x3FFF); } }
        /// <summary>
        /// A clear bit 47 means the server side reported the error, and a set bit means it did not.
        /// </summary>
        public bool IsServerError { get { return !m_omsError.Bit_47; } }

        public long CompleteCode { get { return m_omsError.Int64_0; } }
        /// <summary>
        /// Bits 40–46: Byte_5 without its top bit, which is the server flag read by IsServerError.
        /// </summary>
        public byte GenericErrorCode { get { return (byte)(m_omsError.Byte_5 & 0x7F); } }
        public byte ErrorSource { get { return m_omsError.Byte_4; } }
        /// <summary>
        /// The low 32 bits, read as a signed integer.
        /// </summary>
        public int AppSpecificError { get { return m_omsError.Int0; } }

        public OmsError(long omsErrorCode)
        {
            m_omsError = new Int64Union(omsErrorCode);
        }

        /// <summary>
        /// Every field shares the same 8 bytes, so writing any field changes what all overlapping
        /// fields read.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 8)]
        private struct Int64Union
        {
            [FieldOffset(0)]
            public Int64 Int64_0;

            [FieldOffset(4)]
            public UInt32 UInt1;

            [FieldOffset(0)]
            public UInt32 UInt0;

            [FieldOffset(4)]
            public Int32 Int1;

            [FieldOffset(0)]
            public Int32 Int0;

            [FieldOffset(6)]
            public UInt16 UShort_3;

            [FieldOffset(4)]
            public UInt16 UShort_2;

            [FieldOffset(2)]
            public UInt16 UShort_1;

            [FieldOffset(0)]
            public UInt16 UShort_0;

            [FieldOffset(7)]
            public Byte Byte_7;

            [FieldOffset(6)]
            public Byte Byte_6;

            [FieldOffset(5)]
            public Byte Byte_5;

            [FieldOffset(4)]
            public Byte Byte_4;

            [FieldOffset(3)]
            public Byte Byte_3;

            [FieldOffset(2)]
            public Byte Byte_2;

            [FieldOffset(1)]
            public Byte Byte_1;

            [FieldOffset(0)]
            public Byte Byte_0;

            public bool Bit_63 { get { return (Byte_7 & 0x80) != 0; } }
            public bool Bit_62 { get { return (Byte_7 & 0x40) != 0; } }
            public bool Bit_47 { get { return (Byte_5 & 0x80) != 0; } }

            public Int64Union(long value)
            {
                // A struct constructor must assign every field. Int64_0 is written last because it
                // covers all 8 bytes, so it overwrites these zeros; moving it earlier would let
                // the zeroing wipe the value.
                Int0 = 0;
                Int1 = 0;
                UInt0 = 0;
                UInt1 = 0;
                UShort_0 = 0;
                UShort_1 = 0;
                UShort_2 = 0;
                UShort_3 = 0;
                Byte_0 = 0;
                Byte_1 = 0;
                Byte_2 = 0;
                Byte_3 = 0;
                Byte_4 = 0;
                Byte_5 = 0;
                Byte_6 = 0;
                Byte_7 = 0;

                Int64_0 = value;
            }
        }
    }
}
