using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection {
    class CodedProtectionValueConverter : ICodedProtectionValueConverter {

        readonly Boolean m_Signed;

        readonly long m_Mask;

        readonly long m_MasterMask;

        readonly long m_SignedOverflowDetectorBit;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodedProtectionValueConverter" /> class.
        /// </summary>
        internal CodedProtectionValueConverter(int bitsize, Boolean signed) {
            // The range 1..64 keeps the shift in FillBits below 64 and the mask non-zero.
            if (bitsize <= 0 || bitsize > 64)
                throw new ArgumentOutOfRangeException("bitsize");
            m_Signed = signed;
            // For example, bitsize 8 gives a mask of 0xFF, a master mask of 0x100 and a sign bit
            // of 0x80.
            m_Mask = FillBits(bitsize);
            // For bitsize 64 the mask is -1, so the master mask becomes 0 and the sign bit 0; a
            // signed 64-bit value then passes through unchanged.
            m_MasterMask = m_Mask + 1;
            m_SignedOverflowDetectorBit = m_MasterMask >> 1;
        }

        /// <summary>
        /// Fills your bits.
        /// </summary>
        /// <param name="bitsize">The bitsize.</param>
        /// <returns>Creats the bits</returns>
        long FillBits(int bitsize) {
            // 1L << 64 would shift by 0 in C#, so the full mask is special-cased as -1.
            return (bitsize == 64) ? -1L : (1L << bitsize) - 1;
        }

        /// <summary>
        /// Converts the given value between the corresponding bits.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public long ConvertValue(long value) {
            // Keeps only the low bitsize bits, so the value wraps modulo 2^bitsize.
            value &= m_Mask;
            // With the sign bit set, subtracting 2^bitsize gives the two's-complement value: for 8
            // bits, 0xFF becomes -1 and 0x80 becomes -128.
            if (m_Signed && ((value & m_SignedOverflowDetectorBit) != 0))
                value -= m_MasterMask;
            return value;
        }
    }
}
