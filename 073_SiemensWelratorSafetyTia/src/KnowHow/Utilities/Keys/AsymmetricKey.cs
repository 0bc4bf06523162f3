/*
 * Wraps an RSA key together with two flags, private and master, that decide how much of the key
 * may be written out. The constructors either generate a new key or load one from XML, and the XML
 * members pass key text straight to the underlying RSA object. ToXmlString includes private
 * parameters only when the private flag is set. CscBlob exports the public parameters as a CSP
 * blob, which the signing code elsewhere uses as HMACSHA1 key material.
 */
using System.Security.Cryptography;
using System.Xml;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys
{
	/// <summary>
	/// This class represents an asymmetric key (RSA).
	/// It provides methods for import and export the key.
	/// </summary>
	/// <InternalApi />
	internal class AsymmetricKey : IAsymmetricKey
	{
		#region Implementation of IAsymmetricKey
		public byte[] CscBlob
		{
			get
			{
				// Only an RSACryptoServiceProvider can export a CSP blob; for any other RSA
				// implementation returned by RSA.Create the getter returns an empty array instead
				// of throwing.
				RSACryptoServiceProvider provider = m_RsaKey as RSACryptoServiceProvider;
				if (null == provider)
				{
					return new byte[0];
				}

				return provider.ExportCspBlob(false);
			}
		}
		#endregion


		#region Class members
		private readonly RSA m_RsaKey;
		private readonly bool m_IsPrivate;
		#endregion
		private readonly bool m_IsMaster;


		#region Construction and Destruction
		/// <summary>
		/// Sets defaults that the chained constructors then overwrite; the XmlDocument and string
		/// constructors do not chain here, so they set the flags themselves, and the string
		/// constructor leaves the master flag false.
		/// </summary>
		private AsymmetricKey()
		{
			m_IsPrivate = true;
			m_IsMaster = false;
		}

		public AsymmetricKey(bool isPrivate) :
			this()
		{
			m_IsPrivate = isPrivate;
			m_RsaKey = RSA.Create();
			// Exports a freshly generated key, with private parameters only when isPrivate is set,
			// and imports it, so a public instance holds no private parameters.
			m_RsaKey.FromXmlString(RSA.Create().ToXmlString(m_IsPrivate));
		}

		public AsymmetricKey(bool isPrivate, bool isMaster) : this(isPrivate)
		{
			m_IsMaster = isMaster;
		}

		public AsymmetricKey(XmlDocument inputKey, bool isPrivate, bool isMaster)
		{
			m_IsMaster = isMaster;
			m_IsPrivate = isPrivate;
			m_RsaKey = RSA.Create();
			FromXmlDocument(inputKey);
		}

		/// <summary>
		/// Constructor for public partner key.
		/// </summary>
		/// <param name="xmlString">
		/// Key in XML formatted string.
		/// </param>
		public AsymmetricKey(string xmlString)
		{
			m_IsPrivate = false;
			m_RsaKey = RSA.Create();
			FromXmlString(xmlString);
		}
		#endregion

		#region Class properties
		public bool IsPrivate
		{
			get { return m_IsPrivate; }
		}

		public bool IsMaster
		{
			get { return m_IsMaster; }
		}
		#endregion

		#region IKeyIO Members

		public void FromXmlDocument(XmlDocument document)
		{
			m_RsaKey.FromXmlString(document.OuterXml);
		}

		public XmlDocument ToXmlDocument()
		{
			// The condition reduces to private or master: private keys and public master keys may
			// be exported, while a public non-master key throws.
			if (m_IsPrivate || (!m_IsPrivate && m_IsMaster))
			{
				XmlDocument retVal = new XmlDocument();
				retVal.LoadXml(ToXmlString());
				return retVal;
			}

			throw new PublicKeyExportException();
		}

		public void FromXmlString(string xmlString)
		{
			m_RsaKey.FromXmlString(xmlString);
		}

		public string ToXmlString()
		{
			// The private flag chosen at construction decides whether private parameters are
			// written, whatever the RSA object actually holds.
			return m_RsaKey.ToXmlString(m_IsPrivate);
		}

		#endregion
	}
}
