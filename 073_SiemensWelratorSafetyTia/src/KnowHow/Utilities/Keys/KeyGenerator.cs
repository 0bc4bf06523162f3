/*
 * Creates RSA key pairs for partners and masters, builds signed certificates, and loads keys and
 * certificates from XML text. Each generated pair comes from one RSACryptoServiceProvider and is
 * returned as a two-element list. The key loaders first fill a key from a named CSP key container
 * and then overwrite it with the parsed document, so the document decides what the key finally
 * holds. CreateSigningKey derives the HMACSHA1 key that certificate and knowledgebase signing use.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys
{
	/// <summary>
	/// Factory to create new key pairs.
	/// </summary>
	/// <InternalApi />
	internal class KeyGenerator : IKeyGenerator
	{
		public KeyedHashAlgorithm CreateSigningKey(AsymmetricKey privateKey)
		{
			// Uses the public CSP blob, so a private key and its public partner yield the same
			// HMAC key; that is why a signature made with the private key verifies with the public
			// one.
			return new HMACSHA1(privateKey.CscBlob);
		}

		/// <summary>
		/// Creates a new <see cref="AsymmetricKey"></see> for the partner.
		/// </summary>
		/// <returns>Key pair for the partner (simple user)</returns>
		public IEnumerable<IAsymmetricKey> CreateNewPartnerKeyPair()
		{
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				// The constructor has already generated its own key; FromXmlString replaces it
				// with the parameters of rsa, so both list entries share one modulus.
				AsymmetricKey privateKey = new AsymmetricKey(true);
				privateKey.FromXmlString(ExtractPrivateKey(rsa));


				AsymmetricKey publicKey = new AsymmetricKey(false);
				publicKey.FromXmlString(ExtractPublicKey(rsa));
				// The list order is private key first, public key second.
				return new List<IAsymmetricKey> { privateKey, publicKey };
			}
		}

		public IEnumerable<IAsymmetricKey> CreateNewMasterKeyPair()
		{
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				AsymmetricKey privateKey = new AsymmetricKey(true, true);
				privateKey.FromXmlString(ExtractPrivateKey(rsa));


				AsymmetricKey publicKey = new AsymmetricKey(false, true);
				publicKey.FromXmlString(ExtractPublicKey(rsa));
				return new List<IAsymmetricKey> { privateKey, publicKey };
			}
		}

		public ICertificate CreateCertificate(IAsymmetricKey publicPartnerKey, IAsymmetricKey privateMasterKey, string name, string version)
		{
			if (publicPartnerKey == null)
			{
				throw new ArgumentNullException("publicPartnerKey");
			}

			if (privateMasterKey == null)
			{
				throw new ArgumentNullException("privateMasterKey");
			}

			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("Parameter is null or empty", "name");
			}

			if (string.IsNullOrEmpty(version))
			{
				throw new ArgumentException("Parameter is null or empty", "version");
			}


			// The partner key is stored before signing so the signature covers name, version and
			// key; Sign throws ArgumentNullException if privateMasterKey is not an AsymmetricKey.
			Certificate certificate = new Certificate { Name = name, Version = version, Key = publicPartnerKey };

			certificate.Sign(privateMasterKey);
			return certificate;
		}

		public IAsymmetricKey GetPrivateKeyFromDocument(string xmlSource)
		{
			AsymmetricKey key = new AsymmetricKey(true);
			// Fills the key from the named container first; the parsed document then replaces
			// those parameters, and malformed text throws XmlException before the key is returned.
			GetKeyStore(key);
			key.FromXmlDocument(LoadXmlDocument(xmlSource));
			return key;
		}

		public IAsymmetricKey GetPrivateMasterKeyFromDocument(string xmlSource)
		{
			AsymmetricKey key = new AsymmetricKey(true, true);
			GetKeyStore(key);
			key.FromXmlDocument(LoadXmlDocument(xmlSource));
			return key;
		}

		public ICertificate GetCertificateFromDocument(string xmlSource)
		{
			Certificate certificate = new Certificate();
			(certificate as IXmlFileIO).FromXmlDocument(LoadXmlDocument(xmlSource));
			return certificate;
		}

		public IAsymmetricKey GetPublicMasterKeyFromDocument(string xmlSource)
		{
			AsymmetricKey key = new AsymmetricKey(false, true);
			GetKeyStore(key);
			key.FromXmlDocument(LoadXmlDocument(xmlSource));
			return key;
		}

		private void GetKeyStore(AsymmetricKey key)
		{
			using (RSACryptoServiceProvider rsa = CreateRsaKey())
			{
				// The key's private flag decides whether private parameters are read from the
				// container, matching what its ToXmlString will later write.
				string value = key.IsPrivate ? ExtractPrivateKey(rsa) : ExtractPublicKey(rsa);
				key.FromXmlString(value);
			}
		}

		private RSACryptoServiceProvider CreateRsaKey()
		{
			// With a fixed container name the provider reopens the same persisted key pair on each
			// call instead of generating a new one.
			CspParameters parameters = new CspParameters { KeyContainerName = "XML_ENC_SIG_RSA_KEY" };

			return new RSACryptoServiceProvider(parameters);
		}

		private string ExtractPrivateKey(RSACryptoServiceProvider rsa)
		{
			return rsa.ToXmlString(true);
		}

		private string ExtractPublicKey(RSACryptoServiceProvider rsa)
		{
			return rsa.ToXmlString(false);
		}

		private XmlDocument LoadXmlDocument(string xmlSource)
		{
			XmlDocument retVal = new XmlDocument();
			retVal.LoadXml(xmlSource);

			return retVal;
		}
	}
}
