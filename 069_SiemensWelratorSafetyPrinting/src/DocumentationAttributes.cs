/*
 * Keeps a named set of documentation attributes keyed by attribute name, where each name may
 * appear once. Attributes are added as built objects or from a name and value, looked up by name,
 * enumerated, cloned and written to XML. Clone goes through the copy constructor, which copies
 * each attribute through DocumentationAttribute's own copy constructor, so the clone shares no
 * attribute objects with the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.CommonServices.Printing.XmlHelper;

namespace Siemens.Welrator.Safety.Printing
{
	public class DocumentationAttributes : IDocumentationAttributes, IEnumerable<IDocumentationAttribute>, IEnumerable, ICloneable, IXmlSerializable
	{
		public string Name { get; private set; }
		private readonly Dictionary<string, IDocumentationAttribute> m_DocAttributeMap = new Dictionary<string, IDocumentationAttribute>();

		public DocumentationAttributes(string name)
		{
			Name = name;
		}

		public DocumentationAttributes(DocumentationAttributes documentationAttributes)
		{
			if (documentationAttributes == null)
				throw new ArgumentNullException(nameof(documentationAttributes));
			Name = documentationAttributes.Name;
			CopyAttributes(documentationAttributes);
		}

		/// <summary>
		/// The as-cast yields null for an entry that is not a DocumentationAttribute, and the copy
		/// constructor then throws ArgumentNullException.
		/// </summary>
		private void CopyAttributes(DocumentationAttributes source)
		{
			foreach (var keyValuePair in source.m_DocAttributeMap)
				m_DocAttributeMap.Add(keyValuePair.Key, new DocumentationAttribute(keyValuePair.Value as DocumentationAttribute));
		}

		public void Add(DocumentationAttribute attribute)
		{
			if (attribute == null)
				throw new ArgumentNullException(nameof(attribute));
			// Dictionary.Add throws ArgumentException when the name is already present and
			// ArgumentNullException for a null name, so an existing attribute is never silently
			// replaced.
			m_DocAttributeMap.Add(attribute.Name, attribute);
		}

		public bool Exists(string attributeName)
		{
			IDocumentationAttribute value;
			return m_DocAttributeMap.TryGetValue(attributeName, out value);
		}

		public void Add(string attributeName, object value)
		{
			Add(new DocumentationAttribute(attributeName, value));
		}

		public void Add(string attributeName, object value, DocumentationAttributeAccess documentationAttributeAccess)
		{
			Add(new DocumentationAttribute(attributeName, value, documentationAttributeAccess));
		}

		/// <summary>
		/// Returns null rather than throwing when no attribute has that name.
		/// </summary>
		public IDocumentationAttribute this[string attributeName]
		{
			get
			{
				if (m_DocAttributeMap.ContainsKey(attributeName))
					return m_DocAttributeMap[attributeName];
				return null;
			}
		}

		public IEnumerator<IDocumentationAttribute> GetEnumerator()
		{
			return m_DocAttributeMap.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public object Clone()
		{
			return new DocumentationAttributes(this);
		}

		public XmlSchemaSet GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Produces a DocumentationAttributes element named after this set, with one Attribute
		/// child per entry in dictionary enumeration order.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));
			writer.WriteStartElement("DocumentationAttributes");
			writer.WriteAttributeString("Name", Name);
			foreach (var keyValuePair in m_DocAttributeMap)
				((IXmlSerializable)keyValuePair.Value).WriteXml(writer);
			writer.WriteEndElement();
		}
	}
}
