/*
 * Holds a small XML document with a Certificate root and Name, Version and Key children, and adds
 * or checks an enveloped XML signature over it. The properties read and write those nodes through
 * absolute XPath, so they throw XmlException when a loaded document lacks them. Sign computes an
 * HMAC-SHA1 signature keyed by the signer's CSP blob and appends it under the root; Verify expects
 * exactly one Signature element and checks it with a key derived the same way. Name, Version and
 * Key must be set before Sign, because the signature covers the document as it stands at that
 * moment.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys
{
	/// <summary>
	/// Certificate to store a public key signed by an authority.
	/// </summary>
	/// <InternalApi />
	internal class Certificate : ICertificate, IXmlFileIO
	{
		#region Implementation of ICertificate
		public string Name
		{
			get
			{
				return GetXmlNode("/Certificate/Name").InnerText;
			}
			set
			{
				GetXmlNode("/Certificate/Name").InnerText = value;
			}
		}

		public string Version
		{
			get
			{
				return GetXmlNode("/Certificate/Version").InnerText;
			}
			set
			{
				GetXmlNode("/Certificate/Version").InnerText = value;
			}
		}

		public IAsymmetricKey Key
		{
			get
			{
				// Wraps the stored key children in an RSAKeyValue element, the root
				// RSA.FromXmlString expects; the resulting key is public and not a master key.
				XmlElement element = m_Document.CreateElement(RsaKeyNodeName);
				element.InnerXml = GetXmlNode("/Certificate/Key").InnerXml;

				return new AsymmetricKey(element.OuterXml);
			}
			set
			{
				AsymmetricKey key = value as AsymmetricKey;

				XmlTextReader reader = new XmlTextReader(new StringReader(key.ToXmlString()));
				// Stores only the children of the key's root element, so the Key node holds the
				// RSA parameters without the RSAKeyValue wrapper that the getter adds back.
				GetXmlNode("/Certificate/Key").InnerXml = new XmlDocument().ReadNode(reader).InnerXml;
			}
		}
		#endregion



		#region Construction and destruction

		public Certificate()
		{
			m_Document = new XmlDocument();

			XmlNode root = m_Document.CreateElement(CertificateNodeName);
			m_Document.AppendChild(root);

			root.AppendChild(m_Document.CreateElement(NameNodeName));
			root.AppendChild(m_Document.CreateElement(VersionNodeName));
			root.AppendChild(m_Document.CreateElement(KeyNodeName));
		}
		#endregion


		#region Interface methods

		#region ICertificate Members
		public void Sign(IAsymmetricKey signingKey)
		{
			try
			{
				AsymmetricKey key = signingKey as AsymmetricKey;
				// Both tests are needed because the cast turns an argument of another
				// IAsymmetricKey type into null; either case is reported as ArgumentNullException.
				if (null == signingKey || null == key)
				{
					throw new ArgumentNullException("signingKey");
				}


				XmlElement signature = SignDocument(key);

				// The signature is imported into this document and appended under the root, after
				// Name, Version and Key.
				m_Document.DocumentElement.AppendChild(m_Document.ImportNode(signature, true));
			}
			catch (CryptographicException cryptographicException)
			{
				// Cryptographic failures during signing are rewrapped as
				// CertificateNotValidException; the ArgumentNullException above is not caught
				// here.
				throw new CertificateNotValidException("Signing failed", cryptographicException);
			}
		}

		public void Verify(IAsymmetricKey verifyKey)
		{
			AsymmetricKey key = verifyKey as AsymmetricKey;
			if (null == verifyKey || null == key)
			{
				throw new ArgumentNullException("verifyKey");
			}

			SignedXml signedXml = new SignedXml(m_Document);
			signedXml.LoadXml(GetSignature());

			// The HMAC key is derived exactly as in SignDocument, so verification succeeds only
			// with a key whose public CSP blob equals the signer's.
			if (!signedXml.CheckSignature(GetSHA1SigningKey(key)))
			{
				throw new CertificateNotValidException(Name, Version);
			}
		}
		#endregion

		#region IXmlFileIO Members

		public XmlDocument ToXmlDocument()
		{
			return m_Document;
		}

		/// <summary>
		/// Replaces the whole document without checking its shape; missing nodes show up later as
		/// XmlException from the properties or CryptographicException from GetSignature.
		/// </summary>
		public void FromXmlDocument(XmlDocument document)
		{
			m_Document = document;
		}

		#endregion
		#endregion

		#region Helper methods
		private XmlElement GetSignature()
		{
			XmlNodeList elements = m_Document.GetElementsByTagName(SignatureNodeName);
			// Zero or several Signature elements are both rejected, so a certificate that Sign was
			// called on twice cannot be verified.
			if (1 == elements.Count)
			{
				return elements[0] as XmlElement;
			}
			throw new CryptographicException("Verification failed: No or more than one signature was found in the document.");
		}

		private XmlElement SignDocument(AsymmetricKey signingKey)
		{
			Reference reference = new Reference();
			reference.Uri = string.Empty;
			reference.DigestMethod = SignedXml.XmlDsigSHA1Url;

			SignedXml signedXml = new SignedXml(m_Document);
			// The enveloped-signature transform removes the Signature element from the digest,
			// which lets the signature sit inside the document it covers and lets Verify recompute
			// the same digest after it was appended.
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			signedXml.AddReference(reference);
			signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigHMACSHA1Url;

			signedXml.ComputeSignature(GetSHA1SigningKey(signingKey));

			return signedXml.GetXml();
		}

		private KeyedHashAlgorithm GetSHA1SigningKey(AsymmetricKey key)
		{
			return new HMACSHA1(key.CscBlob);
		}

		/// <summary>
		/// Wrapper for XPath
		/// </summary>
		private XmlNode GetXmlNode(string xPath)
		{
			XmlNode retVal = m_Document.SelectSingleNode(xPath);
			if (null == retVal)
			{
				throw new XmlException("XmlNode '" + xPath + "' not found");
			}

			return retVal;
		}
		#endregion

		#region Private Fields
		private XmlDocument m_Document;
		#endregion

		#region XML

		private const string CertificateNodeName = "Certificate";

		private const string NameNodeName = "Name";

		private const string VersionNodeName = "Version";

		private const string KeyNodeName = "Key";

		private const string SignatureNodeName = "Signature";

		private const string RsaKeyNodeName = "RSAKeyValue";

		#endregion XML
	}
}
