/*
 * Signs a knowledgebase file and, in the other direction, checks a received one before handing out
 * its content. Protect stores the file, computes an enveloped HMAC-SHA1 signature over its whole
 * document and appends it. UnprotectContent loads the received document, verifies the embedded
 * certificate with the public master key, then verifies the document signature with the partner
 * key from that certificate, and returns the Data content only when both checks pass. The steps
 * pass state through instance fields that each call overwrites.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

using Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys;



namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities
{
	/// <summary>
	/// Signs knowledgebase files and checks their certificate and signature before the content is released.
	/// </summary>
	/// <threadsafety static="true" instance="false" />
	/// <InternalApi />
	internal class KnowledgebaseProtection
	{
		#region Class property

		[UsedImplicitly]
		public KnowledgebaseFile Protect(KnowledgebaseFile document, IAsymmetricKey privateKey)
		{
			m_KnowledebaseDocument = document;
			// The signature is computed before it is added, so it covers the file as passed in;
			// the enveloped transform keeps it valid once appended.
			XmlElement signature = SignKnowledgebaseFileDocument(privateKey as AsymmetricKey);
			m_KnowledebaseDocument.AddSignature(signature);

			return m_KnowledebaseDocument;
		}

		public string UnprotectContent(XmlDocument protectedDocument, IAsymmetricKey publicKey)
		{
			m_PublicMasterKey = publicKey;
			CreateKnowledgebaseExchangeFile(protectedDocument);
			// Order matters: CheckSignature reads the partner key from the certificate field that
			// CheckCertificate sets, so reversing the calls would use a stale or null certificate.
			Check();

			return m_KnowledebaseDocument.GetContent();
		}
		#endregion

		#region Private methods
		private XmlElement SignKnowledgebaseFileDocument(AsymmetricKey privateKey)
		{
			Reference reference = new Reference();
			reference.Uri = string.Empty;
			reference.DigestMethod = SignedXml.XmlDsigSHA1Url;
			// Important: e.g. a given transformation used in the signing process must also be used 
			// in the verification process. Here we use an enveloped signature transformation. 
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

			SignedXml signedXml = new SignedXml(m_KnowledebaseDocument.ToXmlDocument());
			signedXml.AddReference(reference);
			// The key comes from CreateSigningKey, which reads only the public CSP blob, so the
			// receiver can verify with the public key stored in the certificate.
			signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigHMACSHA1Url;

			signedXml.ComputeSignature(m_KeyGenerator.CreateSigningKey(privateKey));

			return signedXml.GetXml();
		}

		private void CreateKnowledgebaseExchangeFile(XmlDocument document)
		{
			m_KnowledebaseDocument = new KnowledgebaseFile();
			m_KnowledebaseDocument.FromXmlDocument(document);
		}

		private void Check()
		{
			CheckCertificate();
			CheckSignature();
		}

		private void CheckCertificate()
		{
			m_Certificate = m_KnowledebaseDocument.GetCertificate();
			m_Certificate.Verify(m_PublicMasterKey);
		}

		private void CheckSignature()
		{
			SignedXml signedXml = new SignedXml(m_KnowledebaseDocument.ToXmlDocument());
			// GetSignature expects the dsig Signature directly under Exchange and throws
			// XmlException when it is absent.
			signedXml.LoadXml(m_KnowledebaseDocument.GetSignature());

			// The certificate yields a public key; CreateSigningKey reads only its public CSP
			// blob, the same material the private key supplied at signing.
			AsymmetricKey key = m_Certificate.Key as AsymmetricKey;
			KeyedHashAlgorithm signingKey = m_KeyGenerator.CreateSigningKey(key);

			if (!signedXml.CheckSignature(signingKey))
			{
				throw new SignatureNotValidException();
			}
		}

		#endregion

		#region Private Filed

		/// <summary>
		/// Used only to derive HMAC keys through CreateSigningKey.
		/// </summary>
		private readonly KeyGenerator m_KeyGenerator = new KeyGenerator();
		private KnowledgebaseFile m_KnowledebaseDocument;
		private IAsymmetricKey m_PublicMasterKey;
		private ICertificate m_Certificate;
		#endregion
	}

	public class SignatureNotValidException : Exception
	{
		public SignatureNotValidException() : base("Signature not valid!")
		{
		}
	}
}
