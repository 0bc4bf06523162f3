/*
 * Maps a hash algorithm enum value to a new .NET HashAlgorithm: SHA-1 and SHA-256 get their crypto
 * service providers, and any other value gets null.
 */
using System.Security.Cryptography;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    /// <summary>
    /// This class is a wrapper for the CryptoProvider Service Provider classes.
    /// </summary>
    internal class HashAlgorithmCryptoServiceProviderFactory :IHashAlgorithmCryptoServiceProviderFactory
    {
        /// <summary>
        /// Each call creates a fresh instance that is not kept here, so the caller owns it and
        /// should dispose it.
        /// </summary>
        HashAlgorithm IHashAlgorithmCryptoServiceProviderFactory.Create(CryptographicHashAlgorithms passwordEncryptionAlgorithmVersion)
        {
            switch (passwordEncryptionAlgorithmVersion)
            {
                case CryptographicHashAlgorithms.Sha1:
                    return new SHA1CryptoServiceProvider();
                case CryptographicHashAlgorithms.Sha256:
                    return new SHA256CryptoServiceProvider();
                // Any other value, including an integer cast to the enum that names no member,
                // returns null instead of throwing.
                default:
                    return null;
            }
        }
    }
}
