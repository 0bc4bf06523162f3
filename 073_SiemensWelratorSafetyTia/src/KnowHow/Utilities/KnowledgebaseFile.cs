/*
 * Holds an XML exchange document with an Exchange root containing Certificate, General (with Name
 * and Version) and Data elements, plus a signature that may be appended later. The constructor
 * builds that empty skeleton; FromXmlDocument replaces it with a loaded document, which the
 * getters then query with namespace-aware XPath. GetCertificate copies the Certificate element
 * into a separate Certificate object, GetContent reads the first child of Data as a CDATA section,
 * and AddSignature appends a signature only after checking that it carries SignatureValue and
 * DigestValue.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities
{
	/// <summary>
	/// The knowledgebase file (class for protection of knowledge bases. Contains content, signature, etc.)
	/// </summary>
	/// <threadsafety static="true" instance="false" />
	internal class KnowledgebaseFile : IKnowledgebaseFile, IXmlFileIO
	{
		#region Constructor

		public KnowledgebaseFile()
		{
			CreateDocument();
		}

		#endregion


		#region Class members
		private XmlDocument m_Document;
		#endregion


		#region Private methods
		private void CreateDocument()
		{
			m_Document = new XmlDocument();

			// The child order Certificate, General, Data is fixed here; AddSignature later appends
			// the signature after Data.
			XmlNode root = m_Document.CreateElement(RootNodeName);

			XmlNode certificate = m_Document.CreateElement(CertificateNodeName);
			root.AppendChild(certificate);

			XmlNode general = m_Document.CreateElement(GeneralNodeName);
			root.AppendChild(general);

			XmlNode generalName = m_Document.CreateElement(GeneralNameNodeName);
			general.AppendChild(generalName);

			XmlNode generalVersion = m_Document.CreateElement(GeneralVersionNodeName);
			general.AppendChild(generalVersion);

			XmlNode data = m_Document.CreateElement(DataNodeName);
			root.AppendChild(data);

			m_Document.AppendChild(root);
		}
		#endregion

		#region Interface methods
		#region IKnowledgebaseFile

		public void AddSignature(XmlElement signature)
		{
			if (null == signature)
			{
				throw new System.ArgumentNullException("signature");
			}

			// Both checks run before the import, so a signature lacking either value throws
			// CryptographicException and leaves the document unchanged.
			CheckSignatureValueExists(signature);
			CheckDigestValueExists(signature);


			m_Document.DocumentElement.AppendChild(m_Document.ImportNode(signature, true));
		}

		public Keys.Certificate GetCertificate()
		{
			XmlElement certificate = GetXmlElement(RootNodeName, CertificateNodeName);

			// The element is reparsed into its own document so the Certificate's XPath lookups,
			// which start at /Certificate, find it as the root.
			Keys.Certificate retVal = new Keys.Certificate();
			XmlDocument doc = new XmlDocument();

			doc.LoadXml(certificate.OuterXml);

			retVal.FromXmlDocument(doc);

			return retVal;
		}

		public string GetContent()
		{
			// The direct cast throws InvalidCastException when the first child of Data is not a
			// CDATA section, and the next line throws NullReferenceException when Data has no
			// children.
			XmlCDataSection content = (XmlCDataSection)GetXmlElement(RootNodeName, DataNodeName).FirstChild;
			return content.InnerText;
		}

		public XmlElement GetSignature()
		{
			// The dsig prefix is bound in GetXmlElement to the XML-DSig namespace, so this finds a
			// Signature in that namespace directly under Exchange, where AddSignature places it.
			return GetXmlElement(RootNodeName, "dsig:Signature");
		}
		#endregion


		#region IXmlFileIO Members

		public void FromXmlDocument(XmlDocument document)
		{
			m_Document = document;
		}

		public XmlDocument ToXmlDocument()
		{
			return m_Document;
		}

		#endregion
		#endregion

		#region Helper methods
		private void CheckSignatureValueExists(XmlElement signature)
		{
			// The XmlNodeList indexer yields null for an index past the end, so an empty match
			// reaches the null check instead of throwing.
			XmlNode signatureValueNode = signature.GetElementsByTagName("SignatureValue")[0];
			if (null == signatureValueNode)
			{
				throw new CryptographicException("No signature value found.");
			}
		}

		private void CheckDigestValueExists(XmlElement signature)
		{
			XmlNode digestValueNode = signature.GetElementsByTagName("DigestValue")[0];
			if (null == digestValueNode)
			{
				throw new CryptographicException("No digest value found.");
			}
		}

		private XmlElement GetXmlElement(params string[] paths)
		{
			// Prefixes enc and dsig are bound so callers can pass qualified names; for example
			// ("Exchange", "Data") builds the path /Exchange/Data.
			XmlNamespaceManager mgr = new XmlNamespaceManager(m_Document.NameTable);
			mgr.AddNamespace("enc", EncryptedXml.XmlEncNamespaceUrl);
			mgr.AddNamespace("dsig", SignedXml.XmlDsigNamespaceUrl);

			StringBuilder builder = new StringBuilder();
			paths.ForEach(t => { builder.Append("/" + t); });


			string path = builder.ToString();

			// Only the first match is used; a missing node, or one that is not an element, throws
			// XmlException.
			XmlElement element = m_Document.SelectSingleNode(path, mgr) as XmlElement;

			if (null == element)
			{
				throw new XmlException("XML element '" + path + "' not found!");
			}


			return element;
		}
		#endregion


		#region Xml Node Names

		private const string CertificateNodeName = "Certificate";
		private const string DataNodeName = "Data";
		private const string GeneralNodeName = "General";
		private const string GeneralNameNodeName = "Name";
		private const string GeneralVersionNodeName = "Version";
		private const string RootNodeName = "Exchange";
		private const string SignatureNodeName = "Signature";

		#endregion
	}
}
