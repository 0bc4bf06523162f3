/*
 * Provides uint helpers for the CRC code: a 32-bit right rotation, scrambling through
 * ScrambleV13.Calc, and a high-byte-first split into four bytes.
 */
using Siemens.Welrator.Fplus.Utilities.SignatureCalculationV13;
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal static class IntegralTypeExtension
    {
        public static uint RotateRight(this uint value, int count)
        {
            // Bits shifted out at the right re-enter at the top, so 0x00000001 rotated by 7 gives
            // 0x02000000.
            return (value >> count) | (value << (32 - count));
        }

        public static uint Scramble(this uint value)
        {
            return ScrambleV13.Calc(value);
        }

        public static byte[] GetBytes(this uint val)
        {
            return new byte[]
            {
                (byte)(val >> 24),
				(byte)(val >> 16),
				(byte)(val >> 8),
				(byte)val
            };
        }
    }
}
