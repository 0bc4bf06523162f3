namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.OpenSsl
{
    /// <summary>
    /// The OpenSSL functions of the hardware configuration (certificates, keys, encryption).
    /// </summary>
    public interface IOpenSslManager
    {
        /// <summary>Random bytes of the length, from a generator of the strength (in bits).</summary>
        byte[] RandomBytesEx(int length, int strength);

        /// <summary>
        /// Encrypts the data with AES-256 in GCM mode, with a key derived from the password and salt (the digest and
        /// iteration count of the derivation given), the initialization vector and the additional authenticated data;
        /// gives the authentication tag.
        /// </summary>
        byte[] EncryptGcm(byte[] data, Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate.MessageDigest digest, System.Security.SecureString password,
            byte[] salt, byte[] iv, byte[] additionalAuthenticationData, out byte[] authTag, int iterations);
    }
}
