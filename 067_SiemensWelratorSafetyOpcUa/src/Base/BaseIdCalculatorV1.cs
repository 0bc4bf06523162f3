using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Version 1 derives IDs from random bytes, the UTC time and the host name.
    /// </summary>
    public class BaseIdCalculatorV1 : IBaseIdCalculator
    {
        private static BaseIdCalculatorV1 s_Instance;

        private BaseIdCalculatorV1()
        {
            // singleton
        }

        /// <summary>
        /// Lazily created on first access with no locking. A second instance would only cost an
        /// allocation, because the class holds no state.
        /// </summary>
        public static IBaseIdCalculator BaseIdCalculator
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new BaseIdCalculatorV1();
                }

                return s_Instance;
            }
        }

        public uint Version => 1;

        public Guid CalculateNewBaseId()
        {
            // Sixteen cryptographic random bytes make IDs unique even when two calls share a tick
            // and a host.
            return GenerateUuid(GenerateRandomNumbers(), DateTime.UtcNow, Dns.GetHostName());
        }

        private static IEnumerable<byte> GenerateRandomNumbers()
        {
            var randomNumbers = new byte[16];
            using (var cryptoRandom = RandomNumberGenerator.Create())
            {
                cryptoRandom.GetBytes(randomNumbers);
            }

            return randomNumbers;
        }

        /// <summary>
        ///     Generates a 128-Bit ID, the UUID version 4 (= truly random).
        /// </summary>
        /// <returns>The UUIDversion 4, as defined in "RFC 4122".</returns>
        /// <param name="randomNumbers">A number of random numbers</param>
        /// <param name="timestamp">The UTC timestamp of the ID generation</param>
        /// <param name="domainSpecificName">A name as string, i.e. the host name</param>
        internal static Guid GenerateUuid(IEnumerable<byte> randomNumbers, DateTime timestamp, string domainSpecificName)
        {
            // An empty host name or a zero timestamp yields Guid.Empty instead of an ID. Callers
            // must treat Guid.Empty as "no ID".
            if (string.IsNullOrEmpty(domainSpecificName) || (timestamp.Ticks == 0))
            {
                return Guid.Empty;
            }

            // The bytes are SHA-256 hashed and cut to 16 bytes, so input length never affects the
            // ID size.
            byte[] resultBytes = GetBytesForUuid(timestamp, domainSpecificName, randomNumbers.ToArray());

            // The version and variant bits must be set after hashing; otherwise the hash would
            // overwrite them.
            SetUuidV4Bits(resultBytes);

            return FormatUuid(resultBytes);
        }

        private static Guid FormatUuid(byte[] bytesFromHash)
        {
            return new Guid(bytesFromHash);
        }

        /// <summary>
        ///     Calculates the bytes for the Guid based on the timestamp, the name and the random numbers.
        /// </summary>
        /// <param name="timestamp">The UTC timestamp of the ID generation</param>
        /// <param name="domainSpecificName">A name as string, i.e. the host name</param>
        /// <param name="randomNumbersBytes">A number of random numbers</param>
        /// <returns>The first 16 bytes of the SHA256 hash.</returns>
        private static byte[] GetBytesForUuid(DateTime timestamp, string domainSpecificName, byte[] randomNumbersBytes)
        {
            return Get16BytesFromHash(GetHash(GetBytesForHash(timestamp, domainSpecificName, randomNumbersBytes)));
        }

        private static void SetUuidV4Bits(byte[] halfHash)
        {
            // see "https://www.ietf.org/rfc/rfc4122.txt" for description
            SetVariant(halfHash);
            // The order doesn't matter, because the two steps touch different bytes (8 and 7).
            SetVersion(halfHash);
        }

        private static void SetVersion(byte[] halfHash)
        {
            // concrete value is: b0100
            const uint onMask  = 0x40; // 0100 0000
            const uint offMask = 0x4f; // 0100 1111, bitwise negation: 1011 0000

            // The Guid byte-array constructor stores bytes 6-7 little-endian, so the version's high byte is index 7.
            uint currentValue = halfHash[7];
            // This keeps the low nibble and forces the high nibble to 4, e.g. 0xFF becomes
            // (0xFF|0x40)&0x4F = 0x4F.
            uint nextValue    = (currentValue | onMask) & offMask;

            halfHash[7] = (byte) nextValue;
        }

        /// <summary>
        ///     Clears and sets the reserved variant bits.
        /// </summary>
        /// <param name="halfHash">Array to be modified</param>
        private static void SetVariant(byte[] halfHash)
        {
            // concrete value is: b10
            const uint onMask  = 0x80; // 1000 0000
            const uint offMask = 0xbf; // 1011 1111, bitwise negation: 0100 0000

            uint currentValue = halfHash[8];
            // This forces the top two bits to 10 and keeps the other six, e.g. 0x00 becomes 0x80
            // and 0xFF becomes 0xBF.
            uint nextValue    = (currentValue | onMask) & offMask;

            halfHash[8] = (byte) nextValue;
        }

        private static byte[] Get16BytesFromHash(byte[] hashValue)
        {
            var result = new byte[16];

            // SHA-256 gives 32 bytes, so copying the first 16 always fits.
            Buffer.BlockCopy(hashValue, 0, result, 0, 16);

            return result;
        }

        private static byte[] GetHash(byte[] bytes)
        {
            byte[] hash;
            using (var sha256Hash = SHA256.Create())
            {
                hash = sha256Hash.ComputeHash(bytes);
            }

            return hash;
        }

        private static byte[] GetBytesForHash(DateTime timestamp, string domainSpecificName, byte[] randomNumbersBytes)
        {
            // The ticks take 8 bytes in machine byte order; a 16-byte random block plus "PC" gives
            // 16+8+2 = 26 bytes to hash.
            byte[] timeBytes = BitConverter.GetBytes(timestamp.Ticks);
            byte[] nameBytes = System.Text.Encoding.UTF8.GetBytes(domainSpecificName);
            var    result    = new byte[randomNumbersBytes.Length + timeBytes.Length + nameBytes.Length];
            Buffer.BlockCopy(randomNumbersBytes, 0, result, 0,                                          randomNumbersBytes.Length);
            Buffer.BlockCopy(timeBytes,          0, result, randomNumbersBytes.Length,                  timeBytes.Length);
            Buffer.BlockCopy(nameBytes,          0, result, randomNumbersBytes.Length + timeBytes.Length, nameBytes.Length);

            return result;
        }
    }
}
