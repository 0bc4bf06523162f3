using System.Xml;
using System.Xml.Serialization;

using Siemens.TechTrace.Device.Plc.S71500.Interfaces;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Interfaces;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard
{
  /// <summary>
  /// Class which loads and sets the configuration from and to the XML-Node "Siemens.TechTrace.Device.Plc". 
  /// </summary>
  sealed class DeviceXmlSerializer : BaseDeviceXmlSerializer
  {
    #region Fields

    IConfigurationContainer m_ConfigurationContainer;
    #endregion

    #region Constructors

    /// <summary>
    /// Inits a new instance of the DeviceXmlSerializer class.
    /// </summary>
    /// <param name="configurationContainer">The PLC device configuration.</param>
    /// <param name="flag">The flag which controls the automatic identloading and persisting.</param>
    /// <param name="version">The configuration version to serialize/deserialize.</param>
    /// <param name="subType">The sub type of the containing TracingDeviceAttribute.</param>
    public DeviceXmlSerializer(IConfigurationContainer configurationContainer, IdentManagerXmlFlag flag, string version, string subType)
      : base(configurationContainer, flag, version, subType)
    {
      m_ConfigurationContainer = configurationContainer;
    }

    #endregion

    #region Overrides of BaseDeviceXmlSerializer

    /// <summary>
    /// Reads the extended plc configuration node.
    /// </summary>
    /// <param name="xmlReader">The xml reader.</param>
    /// <returns><see langword="true"/> if the node was read; otherwise, <see langword="false"/>.</returns>
    protected override bool ReadExtendPlcConfigurationNode(XmlReader xmlReader)
    {
      // Stays false for any element other than Trigger, PersistentTraces or Events, so the base
      // serializer still handles the element itself.
      bool result = false;

      switch (xmlReader.LocalName)
      {
        case "Trigger":
          {
            result = true;
            // Each section is read through MetaDataHelper.ReadSubtree, so the nested configuration
            // object only sees its own element and cannot move the reader past it.
            this.ReadTriggerNode(xmlReader);
            break;
          }
        case "PersistentTraces":
          {
            result = true;
            this.ReadPersistentTracesNode(xmlReader);
            break;
          }
        case "Events":
          {
            result = true;
            this.ReadEventsNode(xmlReader);
            break;
          }
      }

      return result;
    }

    /// <summary>
    /// Reads the extended ident handling.
    /// </summary>
    /// <param name="xmlReader">The xml reader.</param>
    /// <returns><see langword="true"/> if the ident was read; otherwise, <see langword="false"/>.</returns>
    protected override bool ReadExtendIdentHandling(XmlReader xmlReader)
    {
      bool result = false;

      // Only the TriggerTag ident is handled here; any other ident element returns false and is
      // left to the base serializer.
      if (xmlReader.LocalName == "TriggerTag")
      {
        result = true;
        MetaDataHelper.ReadSubtree(xmlReader, ReadTriggerIdentHandlingNode);
      }

      return result;
    }

    /// <summary>
    /// Writes the extend plc configuration node.
    /// </summary>
    /// <param name="xmlWriter">The xml writer.</param>
    protected override void WriteExtendPlcConfigurationNode(XmlWriter xmlWriter)
    {
      // Trigger, PersistentTraces, Events is the write order; reading switches on the element
      // name, so each section is found by name and not by position.
      this.WriteTriggerNode(xmlWriter);
      this.WritePersistenceTracesNode(xmlWriter);
      this.WriteEventsNode(xmlWriter);
    }

    /// <summary>
    /// Writes the extend ident node.
    /// </summary>
    /// <param name="xmlWriter">The xml writer.</param>
    protected override void WriteExtendIdentNode(XmlWriter xmlWriter)
    {
      // Writes TriggerTag, the element that ReadExtendIdentHandling looks for when ident data is
      // loaded again.
      this.WriteTriggerIdentHandlingNode(xmlWriter);
    }

    #endregion

    #region Methods

    void ReadTriggerNode(XmlReader xmlReader)
    {
      IXmlSerializable deviceTrigger = m_ConfigurationContainer.DeviceConfigurationTrigger;
      MetaDataHelper.ReadSubtree(xmlReader, deviceTrigger.ReadXml);
    }

    void WriteTriggerNode(XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("Trigger");
      ((IXmlSerializable)m_ConfigurationContainer.DeviceConfigurationTrigger).WriteXml(xmlWriter);
      xmlWriter.WriteEndElement();
    }

    void ReadPersistentTracesNode(XmlReader xmlReader)
    {
      // The local is named deviceTrigger but holds the persistent traces configuration.
      IXmlSerializable deviceTrigger = m_ConfigurationContainer.DeviceConfigurationPersistentTraces;
      MetaDataHelper.ReadSubtree(xmlReader, deviceTrigger.ReadXml);
    }

    void ReadEventsNode(XmlReader xmlReader)
    {
      IXmlSerializable deviceTrigger = m_ConfigurationContainer.DeviceConfigurationEvents;
      MetaDataHelper.ReadSubtree(xmlReader, deviceTrigger.ReadXml);
    }

    void WritePersistenceTracesNode(XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("PersistentTraces");
      ((IXmlSerializable)m_ConfigurationContainer.DeviceConfigurationPersistentTraces).WriteXml(xmlWriter);
      xmlWriter.WriteEndElement();
    }

    void WriteEventsNode(XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("Events");
      ((IXmlSerializable)m_ConfigurationContainer.DeviceConfigurationEvents).WriteXml(xmlWriter);
      xmlWriter.WriteEndElement();
    }

    void ReadTriggerIdentHandlingNode(XmlReader xmlReader)
    {
      // The reader has to stand on the TriggerTag element; the Read and ReadToElement calls then
      // step to its first child element, which is what the ident serializer expects.
      MetaDataHelper.VerifyPosition(xmlReader, "TriggerTag");

      xmlReader.Read();
      MetaDataHelper.ReadToElement(xmlReader);
      ((IIdentAccess)m_ConfigurationContainer.DeviceConfigurationTrigger).IdentXmlSerializable.ReadXml(xmlReader);
    }

    void WriteTriggerIdentHandlingNode(XmlWriter xmlWriter)
    {
      // The wrapper element name has to match the name checked in ReadTriggerIdentHandlingNode.
      xmlWriter.WriteStartElement("TriggerTag");
      ((IIdentAccess)m_ConfigurationContainer.DeviceConfigurationTrigger).IdentXmlSerializable.WriteXml(xmlWriter);
      xmlWriter.WriteEndElement();
    }

    #endregion
  }
}
