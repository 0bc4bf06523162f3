using System;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Implements a 64-bit Crc hash algorithm. You can use this to CheckSum/Hash a file
    /// or a string very quickly and with a high degree of success in avoiding collisions
    /// with two different files which have the same hash value.
    /// </summary>
    internal class Crc64 : HashAlgorithm
    {
        /// <summary>
        /// Default Seed used for new crc instances
        /// </summary>
        private const ulong defaultSeed = 1UL;
        /// <summary>
        /// The parameterless constructor passes this constant as the polynomial, not as a seed, and
        /// the seed stays 1.
        /// </summary>
        private const ulong sdb2003DefaultSeed = 4823603603198064275UL;

        /// <summary>
        /// lookup table for crc. Filled upon call of the constructor.
        /// </summary>
        private readonly ulong[] table;

        /// <summary>
        /// Mod2 division uses this value as starting value. 
        /// This value is needed to reset the crc value during a calculation so it can be reused.
        /// It also allows to specify a non 0 seed value if this is desired
        /// </summary>
        private readonly ulong seed;

        /// <summary>
        /// Holds the crc value as it is being calculated. 
        /// </summary>
        private ulong crcValue;

        /// <summary>
        /// Creates the hash algorithm with default values. Sets the 64bit default polynomer 0x42F0E1EBA9EA3693
        /// </summary>
        public Crc64() : this(sdb2003DefaultSeed)
        {
        }

        /// <summary>
        /// Creates the hash algorithm with custom polynomer and default seed 1
        /// </summary>
        /// <param name="polynomial">custom polynomer to use for lookup table</param>
        public Crc64(ulong polynomial) : this(polynomial, defaultSeed)
        {
        }

        /// <summary>
        /// Creates the sdb hash algorithm with custom 
        /// </summary>
        /// <param name="polynomial"></param>
        /// <param name="seed"></param>
        public Crc64(ulong polynomial, ulong seed)
        {
            this.table = createTable(polynomial);
            // The seed is stored so that Initialize can restart the calculation from the same
            // starting value.
            this.seed = this.crcValue = seed;
        }

        /// <summary>
        /// resets the internal crc value to seed value in order to restart a calculation.
        /// </summary>
        public override void Initialize()
        {
            crcValue = seed;
        }

        /// <summary>
        /// updates crcValue regarding to the bytes in the given array 
        /// </summary>
        /// <param name="array">bytes to use for checksum calculation</param>
        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            ulong tempCRC = crcValue;
            for (int i = ibStart; i < ibStart + cbSize; i++)
            {
                // Reflected table-driven step: it indexes with the low byte of the running value
                // XOR the input byte, then shifts right by 8.
                tempCRC = (tempCRC >> 8) ^ table[(array[i] ^ tempCRC) & 0xff];
            }
            this.crcValue = tempCRC;
        }

        /// <summary>
        /// Returns calculated Crc as array of bytes
        /// </summary>
        /// <returns>calculated crc as byte[]</returns>
        protected override byte[] HashFinal()
        {
            // A zero result is reported as 1, so the hash never comes out as 0. This also writes 1
            // into crcValue, which any later HashCore continues from.
            if (crcValue == 0) crcValue = 1;
            // BitConverter uses the machine's byte order, which is little-endian on the platforms
            // .NET Framework runs on.
            this.HashValue = BitConverter.GetBytes(crcValue);
            return HashValue;
        }

        /// <summary>
        /// Creates a specialized lookup table for fast crc calculation
        /// </summary>
        /// <param name="polynomial">polynomer which should be used for the crc calculation</param>
        /// <returns>ulong array created with specified polynomer</returns>
        private ulong[] createTable(ulong polynomial)
        {
            ulong[] table = new ulong[256];
            // Each entry is the byte value run through 8 reflected shift-and-XOR steps, so the
            // table has one entry for every possible byte value.
            for (int i = 0; i < 256; i++)
            {
                ulong temp = (ulong)i;
                for (int j = 0; j < 8; j++)
                {
                    if ((temp & 1) == 1)
                    {
                        temp = (temp >> 1) ^ polynomial;
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                table[i] = temp;
            }
            return table;
        }
    }
}
