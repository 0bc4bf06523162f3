using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// Creates RSA keys and self-signed certificates with the framework's own cryptography.
    /// </summary>
    [DlcServiceId("Siemens.Simatic.HwConfiguration.BusinessLogic.Ncm.Utilities.Certificates.X509CertificateManager")]
    internal class X509CertificateManager : IX509CertificateHandler
    {
        public ICryptographicKey GenerateRSACryptography(ref RSAKeySize keySize, ref CipherMode cipherMode, ref Func<SecureString> passwordCallback)
        {
            // Only unencrypted private keys are written.
            if (cipherMode != CipherMode.NoEncryption)
            {
                throw new NotSupportedException(cipherMode.ToString());
            }
            RSA rsa = RSA.Create();
            rsa.KeySize = (int)keySize;
            return new RsaKey(rsa);
        }

        public IX509Certificate GenerateSelfSigned(ref Asn1Type asn1Type, ref BigInteger serialNumber, ref IX509Name subject, ref ICryptographicKey publicKeyInfo,
            ref MessageDigest messageDigest, ref DateTime validFrom, ref DateTime validTo, ref IList<IX509Extension> extensions)
        {
            RsaKey key = (RsaKey)publicKeyInfo;
            var request = new CertificateRequest(new X500DistinguishedName("CN=" + subject.CommonName), key.Rsa, ToHashAlgorithm(messageDigest), RSASignaturePadding.Pkcs1);
            foreach (IX509Extension extension in extensions ?? new List<IX509Extension>())
            {
                AddExtension(request, extension);
            }
            byte[] serial = serialNumber.ToByteArray();
            Array.Reverse(serial); // BigInteger is little-endian, a certificate serial big-endian
            using (System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = request.Create(request.SubjectName, X509SignatureGenerator.CreateForRSA(key.Rsa, RSASignaturePadding.Pkcs1), validFrom, validTo, serial))
            {
                return new SelfSignedCertificate(key, certificate.RawData);
            }
        }

        private static void AddExtension(CertificateRequest request, IX509Extension extension)
        {
            switch (extension.ExtensionType)
            {
                case X509ExtensionType.BasicConstraints:
                    request.CertificateExtensions.Add(new X509BasicConstraintsExtension(extension.Value.Contains("CA:TRUE"), false, 0, extension.IsCritical));
                    break;
                case X509ExtensionType.Usage:
                    X509KeyUsageFlags usage = X509KeyUsageFlags.None;
                    foreach (string name in Split(extension.Value))
                    {
                        X509KeyUsageFlags flag;
                        // The names of the usages as openssl writes them: "digitalSignature", "keyCertSign" ...
                        if (Enum.TryParse(name, true, out flag))
                        {
                            usage |= flag;
                        }
                        else if (name == "keyCertSign")
                        {
                            usage |= X509KeyUsageFlags.KeyCertSign;
                        }
                    }
                    request.CertificateExtensions.Add(new X509KeyUsageExtension(usage, extension.IsCritical));
                    break;
                case X509ExtensionType.ExtendedUsage:
                    var purposes = new OidCollection();
                    foreach (string name in Split(extension.Value))
                    {
                        purposes.Add(new Oid(name == "serverAuth" ? "1.3.6.1.5.5.7.3.1" : name == "clientAuth" ? "1.3.6.1.5.5.7.3.2" : name));
                    }
                    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(purposes, extension.IsCritical));
                    break;
                case X509ExtensionType.SubjectKeyIdentifier:
                    request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, extension.IsCritical));
                    break;
                case X509ExtensionType.SubjectAlternativeName:
                    // "URI:…, DNS:…, IP:…"
                    var names = new SubjectAlternativeNameBuilder();
                    foreach (string entry in Split(extension.Value))
                    {
                        int colon = entry.IndexOf(':');
                        string kind = colon < 0 ? string.Empty : entry.Substring(0, colon);
                        string value = entry.Substring(colon + 1);
                        if (kind == "URI")
                        {
                            names.AddUri(new Uri(value));
                        }
                        else if (kind == "IP")
                        {
                            names.AddIpAddress(System.Net.IPAddress.Parse(value));
                        }
                        else
                        {
                            names.AddDnsName(value);
                        }
                    }
                    request.CertificateExtensions.Add(names.Build(extension.IsCritical));
                    break;
                // A comment and the authority key of a self-signed certificate add nothing .NET writes.
            }
        }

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

        private static HashAlgorithmName ToHashAlgorithm(MessageDigest messageDigest)
        {
            switch (messageDigest)
            {
                case MessageDigest.SHA256:
                    return HashAlgorithmName.SHA256;
                case MessageDigest.SHA384:
                    return HashAlgorithmName.SHA384;
                case MessageDigest.SHA512:
                    return HashAlgorithmName.SHA512;
                case MessageDigest.SHA1:
                    return HashAlgorithmName.SHA1;
                case MessageDigest.MD5:
                    return HashAlgorithmName.MD5;
                default:
                    throw new NotSupportedException(messageDigest.ToString());
            }
        }

        private sealed class RsaKey : ICryptographicKey
        {
            internal RsaKey(RSA rsa)
            {
                Rsa = rsa;
            }

            internal RSA Rsa { get; }

            /// <summary>The private key as PEM text of its PKCS#1 form ("RSA PRIVATE KEY").</summary>
            public byte[] PrivateKey
            {
                get
                {
                    RSAParameters p = Rsa.ExportParameters(true);
                    byte[] der = DerSequence(new byte[] { 0 }, p.Modulus, p.Exponent, p.D, p.P, p.Q, p.DP, p.DQ, p.InverseQ);
                    string base64 = Convert.ToBase64String(der, Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n");
                    return Encoding.ASCII.GetBytes("-----BEGIN RSA PRIVATE KEY-----\n" + base64 + "\n-----END RSA PRIVATE KEY-----\n");
                }
            }

            private static byte[] DerSequence(params byte[][] unsignedIntegers)
            {
                var body = new MemoryStream();
                foreach (byte[] value in unsignedIntegers)
                {
                    int start = 0;
                    while (start < value.Length - 1 && value[start] == 0)
                    {
                        start++;
                    }
                    // A leading zero keeps a high first bit from reading as a sign.
                    bool pad = (value[start] & 0x80) != 0;
                    body.WriteByte(0x02);
                    WriteLength(body, value.Length - start + (pad ? 1 : 0));
                    if (pad)
                    {
                        body.WriteByte(0);
                    }
                    body.Write(value, start, value.Length - start);
                }
                var sequence = new MemoryStream();
                sequence.WriteByte(0x30);
                WriteLength(sequence, (int)body.Length);
                body.WriteTo(sequence);
                return sequence.ToArray();
            }

            private static void WriteLength(Stream stream, int length)
            {
                if (length < 0x80)
                {
                    stream.WriteByte((byte)length);
                    return;
                }
                byte[] bytes = BitConverter.GetBytes(length);
                Array.Reverse(bytes);
                int start = Array.FindIndex(bytes, b => b != 0);
                stream.WriteByte((byte)(0x80 | (4 - start)));
                stream.Write(bytes, start, 4 - start);
            }
        }

        private sealed class SelfSignedCertificate : IX509Certificate
        {
            internal SelfSignedCertificate(ICryptographicKey key, byte[] certificate)
            {
                CryptographicKey = key;
                this.Certificate = certificate;
            }

            public ICryptographicKey CryptographicKey { get; }

            public byte[] Certificate { get; }
        }
    }
}
