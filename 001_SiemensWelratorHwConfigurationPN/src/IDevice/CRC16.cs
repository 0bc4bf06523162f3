/*
 * Computes a 16-bit, table-driven, MSB-first CRC over bytes and never returns 0. The constructor
 * fills a 256-entry table from the polynomial. InitChecksum resets the running value, Update folds
 * in one byte through the table, and FinishChecksum applies the final xor and replaces 0 with 1.
 * BlockChecksum runs these three steps in order over one list.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// Calculates the CRC16 of a list of bytes with poly 20139, init value 0 and xor value 0 (as needed for GSD)
    /// </summary>
    internal class CRC16
    {
        private const UInt16 INIT_VALUE = 0;
        private const UInt16 XOR_VALUE = 0;
        private const UInt32 POLYNOM = 20139;

        private UInt16[] crctable;
        private UInt16 crcvalue;

        public CRC16()
        {
            UInt32 divisor = POLYNOM;
            crctable = new UInt16[256];
            for (UInt32 i = 0; i < crctable.Length; i++)
            {
                // The table index is placed in the high byte and then shifted through 8 polynomial
                // steps; bits pushed above bit 15 are dropped by the cast to UInt16.
                UInt32 crc = i << (8);
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 0x8000) != 0 ? (divisor ^ (crc << 1)) : crc << 1;
                }
                crctable[i] = (UInt16)crc;
            }
        }

        public void InitChecksum()
        {
            crcvalue = 0;
        }

        public void Update(byte data)
        {
            // (crcvalue >> 8) ^ data always lies in 0..255, so the table index cannot go out of
            // range; the high byte of the shifted value is truncated by the cast.
            crcvalue = (UInt16)((crcvalue << 8) ^ crctable[((crcvalue >> 8) ^ data)]);
        }

        public void UpdateChecksum(List<byte> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                Update(data[i]);
            }
        }

        public UInt16 FinishChecksum()
        {
            crcvalue ^= XOR_VALUE;

            // 0x0000 means error in CRC calculation.
            if (crcvalue == 0)
            {
                crcvalue = 1;
            }
            return crcvalue;
        }

        /// <summary>
        /// Resets first, so earlier Update calls do not affect the result.
        /// </summary>
        public UInt16 BlockChecksum(List<byte> data)
        {
            InitChecksum();
            UpdateChecksum(data);
            return FinishChecksum();
        }
    }
}
