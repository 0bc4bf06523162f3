/*
 * XmlSerializer mappings for the library type metadata in an exported document: the ID attribute,
 * version details from AttributeList, and multilingual texts from ObjectList. Block kind and
 * instance name are not read from XML; they are filled in afterwards.
 */
using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
	public class LibraryTypeInfo
	{
		[XmlAttribute(AttributeName = "ID")]
		public string Id { get; set; }
	
		[XmlElement(ElementName = "AttributeList")]
		public LibraryVersionDetails LibraryVersionDetails { get; set; }
	
		[XmlElement(ElementName = "ObjectList")]
		public ObjectList ObjectList { get; set; }
	
		/// <summary>
		/// Set by LibraryInformationProvider after deserialization; XmlIgnore keeps the serializer
		/// from mapping these two.
		/// </summary>
		[XmlIgnore]
		internal LibBlockType LibBlockType { get; set; }
	
		[XmlIgnore]
		internal string InstanceName { get; set; }
	}
	
	
	public struct LibraryVersionDetails
	{
		/// <summary>
		/// Without attributes, these properties map to child elements of the same names.
		/// </summary>
		public string VersionNumber { get; set; }
	
		public string Guid { get; set; }
	
		public string LibraryTypeGuid { get; set; }
	
		public string LibraryTypeName { get; set; }
	}
	
	public struct ObjectList
	{
		[XmlElement(ElementName = "MultilingualText")]
		public MultilingualText MultilingualText { get; set; }
	}
	
	public struct InstanceObjectAttributesInfo
	{
		[XmlElement(ElementName = "AttributeList")]
		public InstanceAttributeDetails InstanceObjectAttributes { get; set; }
	}
	
	public struct InstanceAttributeDetails
	{
		public string Name { get; set; }
	
		public string Namespace { get; set; }
	
		/// <summary>
		/// Read-only, so the serializer skips it. It joins Namespace and Name, so "Lib" and "Motor"
		/// give "Lib.Motor"; a null or empty Namespace gives just Name.
		/// </summary>
		public string FullyQualifiedName
		{
			get
			{
				if (string.IsNullOrEmpty(Namespace))
				{
					return Name;
				}
				return Namespace + "." + Name;
			}
		}
	}
	
	public struct MultilingualText
	{
		[XmlAttribute(AttributeName = "ID")]
		public string Id { get; set; }
	
		[XmlAttribute(AttributeName = "CompositionName")]
		public string CompositionName { get; set; }
	
		[XmlElement(ElementName = "ObjectList")]
		public MutilingualTextObjectList MutilingualTextObjectList { get; set; }
	}

	public struct MutilingualTextObjectList
	{
		/// <summary>
		/// XmlElement on a list maps each repeated MultilingualTextItem element straight into it,
		/// with no wrapper element.
		/// </summary>
		[XmlElement(ElementName = "MultilingualTextItem")]
		public System.Collections.Generic.List<MultilingualTextItem> MultilingualTextItem { get; set; }
	}
	
	public struct MultilingualTextItem
	{
		[XmlAttribute(AttributeName = "ID")]
		public string Id { get; set; }
	
		[XmlAttribute(AttributeName = "CompositionName")]
		public string CompositionName { get; set; }
	
		[XmlElement(ElementName = "AttributeList")]
		public MtiAttributeList MtiAttributeList { get; set; }
	}
	
	public struct MtiAttributeList
	{
		/// <summary>
		/// Culture and Text map to child elements of the item's AttributeList.
		/// </summary>
		public string Culture { get; set; }
		public string Text { get; set; }
	}
	
	public class InstanceObjectInfo
	{
		[XmlAttribute(AttributeName = "ID")]
		public string Id { get; set; }
	
		[XmlElement(ElementName = "AttributeList")]
		public InstanceAttributeDetails InstanceObjectAttributes { get; set; }
	}
}
