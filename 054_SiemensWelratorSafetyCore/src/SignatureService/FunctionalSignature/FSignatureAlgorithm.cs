/*
 * Selects between CRC32 and CRC64 signature generation; CRC32 is implicitly 0 and so the default.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// Signatur-Erzeugungsalgorithmus
    /// </summary>
    public enum FSignatureAlgorithm
    {
        CRC32,
        CRC64
    }
}
