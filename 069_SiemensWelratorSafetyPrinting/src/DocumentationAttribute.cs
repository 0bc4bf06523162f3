/*
 * Holds one named value for print documentation, whose type is fixed by the first value stored and
 * which becomes read-only through Seal or a Readonly access. Every write goes through the Value
 * setter, so each constructor sets Access to Writable before assigning and applies the requested
 * access afterwards. The copy constructor backs ICloneable, and WriteXml emits a single Attribute
 * element carrying the value's ToString text.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.CommonServices.Printing.XmlHelper;

namespace Siemens.Welrator.Safety.Printing
{
	public class DocumentationAttribute : IDocumentationAttribute, ICloneable, IXmlSerializable
	{
		private object m_Value;
		public Type Type { get; private set; }
		public DocumentationAttributeAccess Access { get; private set; }

		public string Name { get; private set; }

		public object Value
		{
			get => m_Value;
			set
			{
				if (Access == DocumentationAttributeAccess.Readonly)
					throw new DocumentationException("attribute '" + Name + "' is sealed");
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				if (Type != null && value.GetType() != Type)
					throw new DocumentationException("illegal type of value for attribute '" + Name + "'.");
				m_Value = value;
			}
		}

		public void Seal()
		{
			Access = DocumentationAttributeAccess.Readonly;
		}

		/// <summary>
		/// Type is still null when Value is first assigned, so the setter skips its type check, and
		/// Type then takes the value's exact runtime type; later assignments must match it exactly,
		/// so a subclass instance is rejected. A null value throws before Name is set.
		/// </summary>
		public DocumentationAttribute(string name, object value, DocumentationAttributeAccess access)
		{
			Access = DocumentationAttributeAccess.Writable;
			Value = value;
			Access = access;
			Name = name;
			Type = Value.GetType();
		}

		/// <summary>
		/// Delegates with Readonly and then reopens to Writable, so attributes created through this
		/// overload end up writable.
		/// </summary>
		public DocumentationAttribute(string name, object value)
			: this(name, value, DocumentationAttributeAccess.Readonly)
		{
			Access = DocumentationAttributeAccess.Writable;
		}

		/// <summary>
		/// Access is opened first so the Value setter accepts the copy even when the source is
		/// sealed; the source's Type and Access are then copied as they are.
		/// </summary>
		public DocumentationAttribute(DocumentationAttribute rhs)
		{
			if (rhs == null)
				throw new ArgumentNullException(nameof(rhs));
			Access = DocumentationAttributeAccess.Writable;
			Name = rhs.Name;
			Value = rhs.Value;
			Type = rhs.Type;
			Access = rhs.Access;
		}

		object ICloneable.Clone()
		{
			return new DocumentationAttribute(this);
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));
			writer.WriteStartElement("Attribute");
			writer.WriteAttributeString("Name", Name);
			writer.WriteAttributeString("Value", Value.ToString());
			writer.WriteEndElement();
		}

		XmlSchemaSet IXmlSerializable.GetSchema()
		{
			throw new NotSupportedException();
		}

		public override int GetHashCode()
		{
			return (((((m_Value != null ? m_Value.GetHashCode() : 0)*397) ^ (Type != null ? Type.GetHashCode() : 0))*397) ^ (int) Access)*397 ^ (Name != null ? Name.GetHashCode() : 0);
		}

		public override bool Equals(object obj)
		{
			var other = obj as DocumentationAttribute;
			return other != null && other.Access == Access && Equals(other.m_Value, m_Value) && other.Type == Type && other.Name == Name;
		}
	}
}
