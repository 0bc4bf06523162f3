/*
 * Supplies random bytes from one shared SecureRandom and encrypts data with AES-256 in GCM mode
 * under a key that PBKDF2 derives from a password, salt and iteration count, with the PBKDF2 hash
 * chosen by the MessageDigest value. EncryptGcm returns the cipher text and hands the 16-byte
 * authentication tag back separately.
 */
using System;
using System.Security;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.OpenSsl;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.Utilities.Certificates
{
    /// <summary>
    /// The OpenSSL functions of the hardware configuration, done with the BouncyCastle library: random bytes, and
    /// AES-256-GCM encryption with a key derived from a password (PBKDF2 with an HMAC of the digest).
    /// </summary>
    [DlcServiceId("Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.Utilities.Certificates.OpenSslManager")]
    internal class OpenSslManager : IOpenSslManager
    {
        private const int c_KeyLength = 32;
        private const int c_AuthTagLength = 16;

        /// <summary>
        /// One generator serves all calls and all instances.
        /// </summary>
        private static readonly SecureRandom s_Random = new SecureRandom();

        public byte[] RandomBytesEx(int length, int strength)
        {
            // A length of 0 passes and gives an empty array.
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }
            byte[] bytes = new byte[length];
            s_Random.NextBytes(bytes);
            return bytes;
        }

        public byte[] EncryptGcm(byte[] data, MessageDigest digest, SecureString password, byte[] salt, byte[] iv, byte[] additionalAuthenticationData,
            out byte[] authTag, int iterations)
        {
            var keyGenerator = new Pkcs5S2ParametersGenerator(CreateDigest(digest));
            keyGenerator.Init(Encoding.UTF8.GetBytes(password.SecureStringToString()), salt, iterations);
            // The derived key is 32 × 8 = 256 bits, the AES-256 key size.
            var key = (KeyParameter)keyGenerator.GenerateDerivedMacParameters(c_KeyLength * 8);

            var cipher = new GcmBlockCipher(new AesEngine());
            // The tag is 16 × 8 = 128 bits; the additional data is authenticated but neither
            // encrypted nor returned.
            cipher.Init(true, new AeadParameters(key, c_AuthTagLength * 8, iv, additionalAuthenticationData));
            // For encryption the size is the data length plus the tag, e.g. 100 bytes of data give
            // 116.
            byte[] output = new byte[cipher.GetOutputSize(data.Length)];
            int length = cipher.ProcessBytes(data, 0, data.Length, output, 0);
            // DoFinal writes the last cipher text and the tag, so in that example length ends at
            // 116.
            length += cipher.DoFinal(output, length);

            // BouncyCastle puts the tag after the cipher text.
            byte[] encrypted = new byte[length - c_AuthTagLength];
            // In the example, bytes 0 to 99 are the cipher text and bytes 100 to 115 the tag.
            Array.Copy(output, encrypted, encrypted.Length);
            authTag = new byte[c_AuthTagLength];
            Array.Copy(output, encrypted.Length, authTag, 0, c_AuthTagLength);
            return encrypted;
        }

        /// <summary>
        /// Picks the BouncyCastle digest for PBKDF2's HMAC; SHA512 and any value without a case
        /// fall to the default Sha512Digest.
        /// </summary>
        private static IDigest CreateDigest(MessageDigest digest)
        {
            switch (digest)
            {
                case MessageDigest.MD5:
                    return new MD5Digest();
                case MessageDigest.SHA1:
                    return new Sha1Digest();
                case MessageDigest.SHA224:
                    return new Sha224Digest();
                case MessageDigest.SHA256:
                    return new Sha256Digest();
                case MessageDigest.SHA384:
                    return new Sha384Digest();
                case MessageDigest.SHA3_256:
                    return new Sha3Digest(256);
                case MessageDigest.SHA3_512:
                    return new Sha3Digest(512);
                default:
                    return new Sha512Digest();
            }
        }
    }
}
