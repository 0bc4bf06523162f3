using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.Safety.OpcUa
{
    /// <summary>
    /// Builds a version 4 style GUID from a SHA-256 hash of 16 random bytes, the UTC ticks and the
    /// host name.
    /// </summary>
    public static class GuidCalculator
    {
        public const uint V1 = 1;

        /// <summary>
        /// Generates an uuid version 4. It includes the timestamp, the host name and is therefore statistically unique.
        /// </summary>
        /// <returns>The uuid</returns>
        public static Guid CalculateNewUuidV4(uint generatorVersion = V1)
        {
            // Only generator version V1 exists; any other value throws.
            if (generatorVersion != V1)
            {
                throw new NotImplementedException("The generator version is not supported.");
            }

            return GenerateUuid(GenerateRandomNumbers(), System.DateTime.UtcNow, Dns.GetHostName());
        }

        private static IEnumerable<byte> GenerateRandomNumbers()
        {
            var numbers = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(numbers);
            }
            return numbers;
        }

        /// <summary>
        /// Generates an uuid version 4. It includes the timestamp, the host name and is therefore statistically unique
        /// </summary>
        /// <param name="randomNumbers">Random numbers provided by the caller for testing purpose</param>
        /// <param name="timestamp">The timestamp provided by the caller for testing purpose</param>
        /// <param name="domainSpecificName">Dns name for the computer</param>
        /// <returns>The uuid</returns>
        internal static Guid GenerateUuid(IEnumerable<byte> randomNumbers, DateTime timestamp, string domainSpecificName)
        {
            // An empty host name or a zero timestamp gives Guid.Empty rather than a hashed value.
            if (string.IsNullOrEmpty(domainSpecificName) || timestamp.Ticks == 0)
            {
                return Guid.Empty;
            }

            var resultBytes = GetBytesForUuid(timestamp, domainSpecificName, randomNumbers.ToArray());

            // set Variant and version according to version 4 UUID
            SetUuidV4Bits(resultBytes);

            return FormatUuid(resultBytes);
        }

        private static Guid FormatUuid(byte[] bytesFromHash)
        {
            return new Guid(bytesFromHash);
        }

        private static byte[] GetBytesForUuid(DateTime timestamp, string domainSpecificName, byte[] randomNumbersBytes)
        {
            // The hash input is random bytes, then 8 tick bytes, then the UTF-8 name. Only the
            // first 16 of the 32 hash bytes are kept.
            return Get16BytesFromHash(GetHash(GetBytesForHash(timestamp, domainSpecificName, randomNumbersBytes)));
        }

        private static void SetUuidV4Bits(byte[] halfHash)
        {
            SetVariant(halfHash);
            SetVersion(halfHash);
        }

        private static void SetVersion(byte[] halfHash)
        {
            // Forces the high nibble of byte 7 (the high byte of the little-endian third Guid field)
            // to 0100 and keeps the low nibble, e.g. 0xFF becomes 0x4F and 0x00 becomes 0x40.
            var dataEightAndByte = (uint) ((halfHash[7] | (4 << 4)) & 0x4F);
            halfHash[7] = (byte) dataEightAndByte;
        }

        private static void SetVariant(byte[] halfHash)
        {
            // Forces the two top bits of byte 8 to 10, e.g. 0xFF becomes 0xBF and 0x00 becomes
            // 0x80.
            var dataNineAndByte = (uint) ((halfHash[8] | (1 << 7)) & 0xBF);
            halfHash[8] = (byte) dataNineAndByte;
        }

        private static byte[] Get16BytesFromHash(byte[] hashValue)
        {
            var resultBytes = new byte[16];
            Buffer.BlockCopy(hashValue, 0, resultBytes, 0, 16);
            return resultBytes;
        }

        private static byte[] GetHash(byte[] bytes)
        {
            byte[] hashValue;
            using (var sha256 = SHA256.Create())
            {
                hashValue = sha256.ComputeHash(bytes);
            }

            return hashValue;
        }

        private static byte[] GetBytesForHash(DateTime timestamp, string domainSpecificName, byte[] randomNumbersBytes)
        {
            var timestampBytes = BitConverter.GetBytes(timestamp.Ticks);
            var dnsNameBytes = Encoding.UTF8.GetBytes(domainSpecificName);

            var hashBytes = new byte[randomNumbersBytes.Length + timestampBytes.Length + dnsNameBytes.Length];

            // The offsets must follow this order; moving a block changes every generated GUID.
            Buffer.BlockCopy(randomNumbersBytes, 0, hashBytes, 0, randomNumbersBytes.Length);
            Buffer.BlockCopy(timestampBytes, 0, hashBytes, randomNumbersBytes.Length, timestampBytes.Length);
            Buffer.BlockCopy(dnsNameBytes, 0, hashBytes, timestampBytes.Length + randomNumbersBytes.Length, dnsNameBytes.Length);

            return hashBytes;
        }
    }
}
