/*
 * Serializes MDD property sets to and from XML held in a CoreXmlBlob. Writing produces one root
 * element with a format version and the configuration object type name and version, plus one child
 * element per property holding its name, type and value. Reading walks forward to the root, takes
 * the type name and version, then collects every following property element in document order. The
 * parts are handed to the injected services, which build the resulting IMddPropertiesInternal.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
  internal class MddPropertiesInternalReaderWriter : IMddPropertiesInternalReaderWriter
  {
    /// <summary>
    /// Factory for the object ReadProperties returns; the constructor rejects null.
    /// </summary>
    private readonly MddPropertiesInternalReaderWriter.IServices m_Services;
    private const string c_XmlElemRoot = "MetaAttributes";
    private const string c_XmlAttrVersion = "Version";
    private const string c_XmlValVersion = "1.0.0.0";
    private const string c_XmlAttrConfigObjectTypeName = "ConfigObjectTypeName";
    private const string c_XmlAttrConfigObjectTypeVersion = "ConfigObjectTypeVersion";
    private const string c_XmlElemProperty = "Attribute";
    private const string c_XmlAttrName = "Name";
    private const string c_XmlAttrType = "Type";
    private const string c_XmlAttrValue = "Value";

    public MddPropertiesInternalReaderWriter(MddPropertiesInternalReaderWriter.IServices services)
    {
      if (services == null)
        throw new System.ArgumentNullException(nameof (services));
      this.m_Services = services;
    }

    public CoreXmlBlob WriteMddToBlob(IMddPropertiesInternal properties)
    {
      CoreXmlBlob coreXmlBlob = new CoreXmlBlob();
      // A null properties object gives a blob with nothing written into it.
      if (properties != null)
      {
        using (XmlWriter xmlWriter = coreXmlBlob.GetXmlWriter())
          MddPropertiesInternalReaderWriter.WriteProperties(xmlWriter, properties);
      }
      return coreXmlBlob;
    }

    public IMddPropertiesInternal TryReadMddFromBlob(CoreXmlBlob blob)
    {
      // A null or zero-length blob yields null; a non-empty blob without the expected root or
      // attributes throws from ReadProperties.
      if (blob == null || blob.Length == 0L)
        return (IMddPropertiesInternal) null;
      using (XmlReader reader = blob.GetXmlReader())
        return this.ReadProperties(reader);
    }

    private static void WriteProperties(
      XmlWriter writer,
      IMddPropertiesInternal properties)
    {
      writer.WriteStartElement("MetaAttributes");
      writer.WriteAttributeString("Version", "1.0.0.0");
      writer.WriteAttributeString("ConfigObjectTypeName", properties.ConfigObjectTypeName);
      // The version is stored as its ToString text and parsed back by
      // ConfigTypeUtilities.CreateVersion when read.
      writer.WriteAttributeString("ConfigObjectTypeVersion", properties.ConfigObjectTypeVersion.ToString());
      foreach (MddPropertyInternal property in properties.Properties)
      {
        writer.WriteStartElement("Attribute");
        writer.WriteAttributeString("Name", property.Name);
        writer.WriteAttributeString("Type", property.Type);
        writer.WriteAttributeString("Value", property.Value);
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    private IMddPropertiesInternal ReadProperties(XmlReader reader)
    {
      // Only the type name and type version of the root are read; the Version attribute is not
      // checked.
      if (!MddPropertiesInternalReaderWriter.ReadToElement(reader, "MetaAttributes"))
        throw new System.InvalidOperationException("Element MetaAttributes not found!");
      string configObjectTypeName = MddPropertiesInternalReaderWriter.ReadAttribute(reader, "ConfigObjectTypeName");
      DlcVersion typeVersion = ConfigTypeUtilities.CreateVersion(MddPropertiesInternalReaderWriter.ReadAttribute(reader, "ConfigObjectTypeVersion"));
      List<MddPropertyInternal> mddPropertyInternalList = new List<MddPropertyInternal>();
      // Collects every later Attribute element wherever it sits and skips other nodes; a missing
      // Name, Type or Value on any of them throws, and no such elements gives an empty list.
      while (MddPropertiesInternalReaderWriter.ReadToElement(reader, "Attribute"))
      {
        string propertyName = MddPropertiesInternalReaderWriter.ReadAttribute(reader, "Name");
        string propertyType = MddPropertiesInternalReaderWriter.ReadAttribute(reader, "Type");
        string propertyValue = MddPropertiesInternalReaderWriter.ReadAttribute(reader, "Value");
        mddPropertyInternalList.Add(new MddPropertyInternal(propertyName, propertyType, propertyValue));
      }
      return this.m_Services.Create_MddPropertiesInternal(configObjectTypeName, typeVersion, mddPropertyInternalList);
    }

    /// <summary>
    /// Moves the reader node by node until an element with the given name, or any element when the
    /// name is null, is current; returns false once the document ends.
    /// </summary>
    private static bool ReadToElement(XmlReader reader, string elementName = null)
    {
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element && (elementName == null || reader.Name == elementName))
          return true;
      }
      return false;
    }

    private static string ReadAttribute(XmlReader reader, string name)
    {
      // The XmlReader indexer returns null for an absent attribute, which is turned into an
      // InvalidOperationException; an empty value is accepted.
      string attribute = reader[name];
      if (attribute == null)
        throw new System.InvalidOperationException("Element has no attribute " + name);
      return attribute;
    }

    internal interface IServices
    {
      IMddPropertiesInternal Create_MddPropertiesInternal(
        string configObjectTypeName,
        DlcVersion configObjectTypeVersion,
        IReadOnlyList<MddPropertyInternal> mddProperties);
    }
  }
}
