/*
 * Computes a 32-bit, table-driven CRC over a stream of values, most significant bit first, and
 * finishes it into a signature. Callers call CalcFuncSigCRC_Begin, feed bytes, integers, signature
 * values or strings through the CalcFuncSigCRC_NextValue overloads, and then call
 * CalcFuncSigCRC_End. Every overload turns its input into bytes and passes them to
 * CalculateCrcFast, which folds each byte in using the static table that GenerateTable builds
 * once. All calls return the same mutable m_SignatureValue, so a reference kept from an earlier
 * call shows later updates.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary> CRC32 implementation </summary>
    internal class FSignatureCrc32 : IFSignatureCrc
    {
        #region private constants
        private const uint Polynom = 0xF4ACFB13;
        private const int PolyOrder = 32;
        private const uint StartValue = 0;
        private const uint EndValue = 0;

        private const byte RorBitCount = 7;
        #endregion

        #region IFSignatureCrc Members

        public IFSignatureValue CurrentValue
        {
            get { return this.m_SignatureValue; }
        }

        /// <summary>
        /// Counts every byte fed since construction; CalcFuncSigCRC_Begin does not reset it.
        /// </summary>
        public int ByteCount { get; private set; }

        public void CalcFuncSigCRC_Begin()
        {
            this.m_SignatureValue.SetValue(StartValue);
        }

        public IFSignatureValue CalcFuncSigCRC_NextValue(byte nextValue)
        {
            this.m_SignatureValue.SetValue(this.CalculateCrcFast(this.m_SignatureValue.GetValue(), new byte[] { nextValue }, 1));
            return this.m_SignatureValue;
        }

        public IFSignatureValue CalcFuncSigCRC_NextValue(uint nextValue)
        {
            // GetBytes puts the high byte first, so 0x12345678 is fed as 12, 34, 56, 78.
            this.m_SignatureValue.SetValue(this.CalculateCrcFast(this.m_SignatureValue.GetValue(), nextValue.GetBytes(), 4));
            return this.m_SignatureValue;
        }

        public IFSignatureValue CalcFuncSigCRC_NextValue(ulong nextValue)
        {
            // The low 32 bits go in first, then the high 32 bits shifted down by PolyOrder:
            // 0x0000000100000002 feeds 00 00 00 02, then 00 00 00 01.
            var crc = CalculateCrcFast(this.m_SignatureValue.GetValue(), ((uint)(nextValue & 0xFFFFFFFF)).GetBytes(), 4);
            this.m_SignatureValue.SetValue(this.CalculateCrcFast(crc, ((uint)(nextValue >> PolyOrder)).GetBytes(), 4));
            return this.m_SignatureValue;
        }

        public IFSignatureValue CalcFuncSigCRC_NextValue(IFSignatureValue nextValue)
        {
            uint val = nextValue.GetValue<uint>();
            this.m_SignatureValue.SetValue(this.CalculateCrcFast(this.m_SignatureValue.GetValue(), val.GetBytes(), 4));
            return this.m_SignatureValue;
        }

        public IFSignatureValue CalcFuncSigCRC_NextValue(string nextValue)
        {
            // Encoding.Unicode gives two little-endian bytes per UTF-16 unit, so "A" adds 0x41
            // then 0x00; a null string throws ArgumentNullException.
            var b = System.Text.Encoding.Unicode.GetBytes(nextValue);
            this.m_SignatureValue.SetValue(this.CalculateCrcFast(this.m_SignatureValue.GetValue(), b, b.Length));
            return this.m_SignatureValue;
        }

        public IFSignatureValue CalcFuncSigCRC_End()
        {
            this.PerformEndAction();
            return this.m_SignatureValue;
        }

        public virtual IFSignatureCrc CreateNew()
        {
            return new FSignatureCrc32();
        }
        #endregion

        #region public static methods

        public static uint AddToCrc32(uint crc, byte s)
        {
            // The top byte of the CRC, XORed with the input byte, selects the table entry, which
            // is then XORed into the CRC shifted left by one byte.
            return (uint)((crc << 8) ^ s_CrcTable[(int)((crc >> 24) & 0xff) ^ s]);
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Rotating right by 7 moves the low 7 bits to the top, so 0x00000080 becomes 0x00000001.
        /// </summary>
        protected virtual void PerformEndAction()
        {
            // An extra xor with the end value is done before rotating the fSignature
            var fSignatureValue = (m_SignatureValue.GetValue() ^ EndValue).RotateRight(RorBitCount);
            // Zero becomes 1, so a finished signature never reads as empty through
            // FSignatureValue.HasValue.
            if (fSignatureValue == 0)
            {
                fSignatureValue = 1;
            }
            this.m_SignatureValue.SetValue(fSignatureValue);
        }
        #endregion

        #region private methods

        private uint CalculateCrcFast(uint crc, System.Collections.Generic.IList<byte> buffer, int count)
        {
            // Implementation of CRC-Algorithmus according to the specification of TEMICS
            for (int i = 0; i < count; i++)
            {
                crc = FSignatureCrc32.AddToCrc32(crc, buffer[i]);
            }
            this.ByteCount += count;
            return crc;
        }

        private static uint[] GenerateTable()
        {
            uint[] table = new uint[256];
            int n;

            const uint topBit = (1u << (32 - 1));

            for (n = 0; n < 256; n++)
            {
                // Entry n is the byte n placed in the top 8 bits and reduced over eight steps.
                // Each step shifts left once and XORs in Polynom when the top bit was set before
                // the shift.
                uint rem = (uint)n;
                rem = rem << 24;

                for (int m = 0; m < 8; m++)
                {
                    uint skipCheck = rem & topBit;
                    rem = rem << 1;
                    if (skipCheck > 0)
                    {
                        rem = rem ^ Polynom;
                    }
                    // This is overwritten at each step, so the stored entry is the value after the
                    // eighth step.
                    table[n] = rem;
                }
            }
            return table;
        }
        #endregion

        #region protected members
        /// <summary> Current Signature value </summary>
        protected readonly IFSignatureValue<uint> m_SignatureValue = new FSignatureValue<uint>(StartValue);

        #endregion
        /// <summary> Crc32 table </summary>
        private static readonly uint[] s_CrcTable = GenerateTable();
    }
}
