/*
 * Hashes for PBKDF2 key derivation and certificate signing; SHA256 is value 0.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    public enum MessageDigest
    {
        SHA256,
        MD5,
        SHA1,
        SHA224,
        SHA384,
        SHA512,
        SHA3_256,
        SHA3_512
    }
}
