/*
 * Generates RSA key pairs with BouncyCastle and builds self-signed X.509 v3 certificates over
 * them, where one common name is both subject and issuer and the pair's private key signs its own
 * certificate. GenerateRSACryptography wraps the pair in the private RsaKey, and
 * GenerateSelfSigned casts its key argument back to RsaKey. Extensions arrive as comma-separated
 * text values, which AddExtension parses per kind into BouncyCastle structures with Split. The
 * result holds the key and the DER bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using Siemens.Automation.Basics;
using BigInteger = System.Numerics.BigInteger;
using X509Name = Org.BouncyCastle.Asn1.X509.X509Name;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// Creates RSA keys and self-signed certificates (with the BouncyCastle library).
    /// </summary>
    [DlcServiceId("Siemens.Simatic.HwConfiguration.BusinessLogic.Ncm.Utilities.Certificates.X509CertificateManager")]
    internal class X509CertificateManager : IX509CertificateHandler
    {
        /// <summary>
        /// Maps key usage names, ignoring case, to KeyUsage bits; "keyCertSign, cRLSign" gives
        /// KeyCertSign | CrlSign.
        /// </summary>
        private static readonly Dictionary<string, int> s_KeyUsages = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "digitalSignature", KeyUsage.DigitalSignature }, { "nonRepudiation", KeyUsage.NonRepudiation },
            { "keyEncipherment", KeyUsage.KeyEncipherment }, { "dataEncipherment", KeyUsage.DataEncipherment },
            { "keyAgreement", KeyUsage.KeyAgreement }, { "keyCertSign", KeyUsage.KeyCertSign }, { "cRLSign", KeyUsage.CrlSign }
        };

        public ICryptographicKey GenerateRSACryptography(ref RSAKeySize keySize, ref CipherMode cipherMode, ref Func<SecureString> passwordCallback)
        {
            // Only unencrypted private keys are written.
            if (cipherMode != CipherMode.NoEncryption)
            {
                // AES_256_GCM throws NotSupportedException with the mode's name, before any key is
                // made.
                throw new NotSupportedException(cipherMode.ToString());
            }
            var generator = new RsaKeyPairGenerator();
            // The enum values are the bit counts, so RSA2048 casts to 2048; each call uses a fresh
            // SecureRandom.
            generator.Init(new KeyGenerationParameters(new SecureRandom(), (int)keySize));
            // The pair stays inside RsaKey, which GenerateSelfSigned needs back to reach both
            // halves.
            return new RsaKey(generator.GenerateKeyPair());
        }

        public IX509Certificate GenerateSelfSigned(ref Asn1Type asn1Type, ref BigInteger serialNumber, ref IX509Name subject, ref ICryptographicKey publicKeyInfo,
            ref MessageDigest messageDigest, ref DateTime validFrom, ref DateTime validTo, ref IList<IX509Extension> extensions)
        {
            // Any ICryptographicKey not made by GenerateRSACryptography throws
            // InvalidCastException here.
            RsaKey key = (RsaKey)publicKeyInfo;
            // The same name serves as issuer and subject, which makes the certificate self-signed.
            X509Name name = new X509Name("CN=" + subject.CommonName);
            // Example: 128 gives little-endian two's complement bytes [0x80, 0x00], reversed to
            // [0x00, 0x80], which the unsigned reading below takes as 128.
            byte[] serial = serialNumber.ToByteArray();
            Array.Reverse(serial); // System.Numerics writes little-endian, a certificate serial is big-endian
            var generator = new X509V3CertificateGenerator();
            // The bytes as an unsigned number: a serial is positive, and callers make it of random bytes.
            generator.SetSerialNumber(new Org.BouncyCastle.Math.BigInteger(1, serial));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(validFrom);
            generator.SetNotAfter(validTo);
            generator.SetPublicKey(key.KeyPair.Public);
            // A null list adds no extensions.
            foreach (IX509Extension extension in extensions ?? new List<IX509Extension>())
            {
                AddExtension(generator, extension, key.KeyPair.Public);
            }
            // SHA256 gives "SHA256WITHRSA" and SHA3_256 gives "SHA3-256WITHRSA", because the
            // underscore becomes a hyphen.
            var signer = new Asn1SignatureFactory(messageDigest.ToString().Replace("_", "-") + "WITHRSA", key.KeyPair.Private, new SecureRandom());
            return new SelfSignedCertificate(key, generator.Generate(signer).GetEncoded());
        }

        /// <summary>
        /// Adds one extension per call; an extension type without a case here adds nothing and
        /// raises no error.
        /// </summary>
        private static void AddExtension(X509V3CertificateGenerator generator, IX509Extension extension, AsymmetricKeyParameter publicKey)
        {
            switch (extension.ExtensionType)
            {
                case X509ExtensionType.BasicConstraints:
                    // The CA flag is set only when the value contains "CA:TRUE" in exactly that
                    // case; "CA:FALSE" or any other text gives a non-CA constraint.
                    generator.AddExtension(X509Extensions.BasicConstraints, extension.IsCritical, new BasicConstraints(extension.Value.Contains("CA:TRUE")));
                    break;
                case X509ExtensionType.Usage:
                    int usage = 0;
                    foreach (string usageName in Split(extension.Value))
                    {
                        int bit;
                        // An unknown name adds no bit.
                        usage |= s_KeyUsages.TryGetValue(usageName, out bit) ? bit : 0;
                    }
                    generator.AddExtension(X509Extensions.KeyUsage, extension.IsCritical, new KeyUsage(usage));
                    break;
                case X509ExtensionType.ExtendedUsage:
                    var purposes = new List<DerObjectIdentifier>();
                    foreach (string purpose in Split(extension.Value))
                    {
                        // "serverAuth", "clientAuth" or an object id.
                        purposes.Add(new DerObjectIdentifier(purpose == "serverAuth" ? "1.3.6.1.5.5.7.3.1" : purpose == "clientAuth" ? "1.3.6.1.5.5.7.3.2" : purpose));
                    }
                    generator.AddExtension(X509Extensions.ExtendedKeyUsage, extension.IsCritical, new ExtendedKeyUsage(purposes));
                    break;
                case X509ExtensionType.Comment:
                    // The Netscape comment, as openssl writes it.
                    generator.AddExtension("2.16.840.1.113730.1.13", extension.IsCritical, new DerIA5String(extension.Value.Trim('"')));
                    break;
                case X509ExtensionType.SubjectKeyIdentifier:
                    // The identifier is computed from the public key, so the value text is not
                    // read.
                    generator.AddExtension(X509Extensions.SubjectKeyIdentifier, extension.IsCritical, new SubjectKeyIdentifierStructure(publicKey));
                    break;
                case X509ExtensionType.AuthorityKeyIdentifier:
                    // Self-signed: the authority is the subject's own key.
                    generator.AddExtension(X509Extensions.AuthorityKeyIdentifier, extension.IsCritical, new AuthorityKeyIdentifierStructure(publicKey));
                    break;
                case X509ExtensionType.SubjectAlternativeName:
                    // "URI:…, DNS:…, IP:…"
                    var names = new List<GeneralName>();
                    foreach (string entry in Split(extension.Value))
                    {
                        // The text splits at the first colon, so "URI:urn:a:b" gives kind URI and
                        // value "urn:a:b". An entry without a colon gets -1, an empty kind and the
                        // whole entry as its value, and any kind but URI or IP becomes a DNS name.
                        int colon = entry.IndexOf(':');
                        string kind = colon < 0 ? string.Empty : entry.Substring(0, colon);
                        string value = entry.Substring(colon + 1);
                        names.Add(new GeneralName(kind == "URI" ? GeneralName.UniformResourceIdentifier : kind == "IP" ? GeneralName.IPAddress : GeneralName.DnsName, value));
                    }
                    generator.AddExtension(X509Extensions.SubjectAlternativeName, extension.IsCritical, new GeneralNames(names.ToArray()));
                    break;
            }
        }

        /// <summary>
        /// Splits a comma list, trims each part and drops empty ones, so "a, ,b" yields "a" and
        /// "b"; yield defers the work to the caller's loop.
        /// </summary>
        private static IEnumerable<string> Split(string value)
        {
            foreach (string part in value.Split(','))
            {
                if (part.Trim().Length > 0)
                {
                    yield return part.Trim();
                }
            }
        }

        /// <summary>
        /// Holds a generated pair: the public half goes into the certificate, and the private half
        /// signs it and is exported as PEM.
        /// </summary>
        private sealed class RsaKey : ICryptographicKey
        {
            internal RsaKey(AsymmetricCipherKeyPair keyPair)
            {
                KeyPair = keyPair;
            }

            internal AsymmetricCipherKeyPair KeyPair { get; }

            /// <summary>The private key as PEM text ("RSA PRIVATE KEY").</summary>
            public byte[] PrivateKey
            {
                // Writes a new PEM text on each read instead of caching it.
                get
                {
                    using (var writer = new StringWriter())
                    {
                        new PemWriter(writer).WriteObject(KeyPair.Private);
                        return Encoding.ASCII.GetBytes(writer.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Pairs the key with the DER bytes as given and computes nothing itself.
        /// </summary>
        private sealed class SelfSignedCertificate : IX509Certificate
        {
            internal SelfSignedCertificate(ICryptographicKey key, byte[] certificate)
            {
                CryptographicKey = key;
                Certificate = certificate;
            }

            public ICryptographicKey CryptographicKey { get; }

            /// <summary>The certificate, DER encoded.</summary>
            public byte[] Certificate { get; }
        }
    }
}
