using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.STL
{
	/// <summary>
	/// Wrapper around a ICompileUnit which provides an XDocument property.
	/// The property is lazy-initialized to avoid needless parsing of the XML string.
	/// </summary>
	class CompileUnitXmlContent
	{
		/// <summary>
		/// Helper class to support deferred parsing/execution.
		/// </summary>
		private readonly Lazy<XDocument> m_CuDocument;

		/// <summary>
		/// Computed once; the document is parsed only if the compile unit does not already report
		/// itself empty.
		/// </summary>
		private readonly Lazy<bool> m_IsEmpty;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="cu">A ICompileUnit which is asked for an XmlReader.</param>
		public CompileUnitXmlContent(ICompileUnit cu)
		{
			if (cu == null)
			{
				throw new ArgumentNullException(nameof(cu));
			}

			// This lambda is only evaluated upon the first invocation of m_CuDocument.Value.
			m_CuDocument = new Lazy<XDocument> (
				() => SecureXDocument.Load(cu.XmlReader));

			m_IsEmpty = new Lazy<bool>(
				() => cu.IsEmpty ? true : IsDocumentContentEmpty(m_CuDocument.Value)); // Only load the document when necessary
		}

		/// <summary>
		/// The XML document.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Thrown, when a compile unit was accessed which is empty.
		/// In this case there is no XML document at all.
		/// </exception>
		public XDocument Document
		{
			get
			{
				// Accessing an empty unit throws even if its XML could be parsed, because IsEmpty
				// takes precedence.
				if(IsEmpty)
				{
					throw new InvalidOperationException("Can't create document from empty compile unit");
				}
				return m_CuDocument.Value;
			}
		}

		/// <summary>
		/// Returns whether the compile unit is empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return m_IsEmpty.Value;
			}
		}

		/// <summary>
		/// Returns whether the passed in documentd (compile unit) is empty.
		/// An empty document only contains Statement elements without child elements
		/// whose TokenProperty is "1".
		/// TokenProperty == 1 means it is a blank line.
		/// </summary>
		/// <param name="value">The document under inspection.</param>
		/// <returns>Returns whether the passed in documentd (compile unit) is empty.</returns>
		private bool IsDocumentContentEmpty(XDocument value)
		{
			// Selects any Statement that has child elements or is not marked with TokenProperty 1;
			// if none match, the unit counts as empty.
			const string elementSelectString = "/Statements/Statement[* or not(@TokenProperty='1')]";
			var selectableElements = value.XPathSelectElements(elementSelectString);

			// empty STL CU: <Statements/>. If there isn't a child element, the whole CU is empty
			if(!selectableElements.Any())
			{
				return true;
			}

			return false;
		}
	}
}
