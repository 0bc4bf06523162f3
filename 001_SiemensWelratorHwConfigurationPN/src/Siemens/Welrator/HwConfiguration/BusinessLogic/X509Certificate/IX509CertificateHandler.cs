/*
 * Declares RSA key creation and self-signed certificate creation, with every argument passed by
 * reference. In X509CertificateManager, GenerateSelfSigned accepts only a key that
 * GenerateRSACryptography returned, and the certificate keeps that key.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// Creates and signs X.509 certificates.
    /// </summary>
    public interface IX509CertificateHandler
    {
        ICryptographicKey GenerateRSACryptography(ref RSAKeySize keySize, ref CipherMode cipherMode, ref Func<SecureString> passwordCallback);

        IX509Certificate GenerateSelfSigned(ref Asn1Type asn1Type, ref BigInteger serialNumber, ref IX509Name subject, ref ICryptographicKey publicKeyInfo,
            ref MessageDigest messageDigest, ref DateTime validFrom, ref DateTime validTo, ref IList<IX509Extension> extensions);
    }
}
