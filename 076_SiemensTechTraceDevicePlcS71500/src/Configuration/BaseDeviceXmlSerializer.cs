/*
 * Reads and writes a device configuration as XML, centred on a PlcConfiguration element that
 * carries version and deviceSubtype attributes and contains IdentHandling and Recording sections.
 * ReadXml scans the top-level elements for PlcConfiguration and throws an XmlException if none is
 * found. Inside it, each child is dispatched by name, and names not handled here go to a virtual
 * hook before being skipped. Writing emits IdentHandling, then Recording, then the subclass
 * extension, in that fixed order. The IdentHandling section is read and written only when the flag
 * is RefsOnly. Reading fills the shared configuration container, whose MaximumUsedUid, Signals and
 * sample event are the source when writing.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Xml;
	using System.Xml.Serialization;
	using PlcDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
	using Siemens.Welrator.PlcLanguages.IdentManager;
	using Siemens.TechTrace.Device.Plc.CultureVariant;
	using Siemens.TechTrace.Editor.Common;

	internal abstract class BaseDeviceXmlSerializer : IBaseDeviceXmlSerializer
	{
		/// <summary>
		/// Used for Version when the version attribute is missing on read; defaultDeviceSubType
		/// likewise supplies SubType.
		/// </summary>
		private const string defaultXmlVersion = "0.0";
		private const string defaultDeviceSubType = "unknown";

		/// <summary>
		/// Source of all written data and target of all read data.
		/// </summary>
		private IBaseConfigurationContainer m_ConfigurationContainer;
		/// <summary>
		/// Only IdentManagerXmlFlag.RefsOnly enables reading and writing the IdentHandling section.
		/// </summary>
		private readonly IdentManagerXmlFlag m_IdentManagerXmlFlag;

		/// <summary>
		/// Set by the constructor, replaced whenever a PlcConfiguration element is read, and
		/// written back as an attribute.
		/// </summary>
		public string Version { get; private set; }
		public string SubType { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseDeviceXmlSerializer"/> class.
		/// </summary>
		/// <param name="configurationContainer">The configuration container.</param>
		/// <param name="flag">Controls the serialization of Ident-Handling</param>
		/// <param name="version">Initial version</param>
		protected BaseDeviceXmlSerializer(IBaseConfigurationContainer configurationContainer, IdentManagerXmlFlag flag, string version, string subType)
		{
			m_ConfigurationContainer = configurationContainer;
			m_IdentManagerXmlFlag = flag;
			this.Version = version;
			this.SubType = subType;
		}

		public void ReadXml(System.Xml.XmlReader xmlReader)
		{
			bool plcConfigurationFound = false;

			// Moves off the reader's starting node so the loop sees its child elements.
			xmlReader.Read();
			while (MetaDataHelper.ReadToElement(xmlReader))
			{
				if (xmlReader.LocalName == "PlcConfiguration")
				{
					MetaDataHelper.ReadSubtree(xmlReader, ReadPlcConfigurationNode);
					// If several PlcConfiguration elements occur, each is read in turn and the
					// last one's version and subtype remain.
					plcConfigurationFound = true;
				}
				else
				{
					MetaDataHelper.SkipUnknownElement(xmlReader);
				}
			}

			// Also thrown for input with no elements at all.
			if (!plcConfigurationFound)
			{
                throw new XmlException(Resources.XmlImportFormatNotRecognized);
			}
		}

		public void WriteXml(System.Xml.XmlWriter xmlWriter)
		{
			ExceptionHelper.ThrowIfNull(xmlWriter, "xmlWriter");

			// When the container reports it is not initialized, nothing at all is written, not
			// even an empty PlcConfiguration element.
			if (m_ConfigurationContainer.CheckForInitialization())
			{
				WritePlcConfigurationNode(xmlWriter);
			}
		}

		/// <summary>
		/// Returns true when the override consumed the element; false makes the caller skip it.
		/// </summary>
		protected virtual bool ReadExtendPlcConfigurationNode(System.Xml.XmlReader xmlReader)
		{
			return false;
		}

		protected virtual void WriteExtendPlcConfigurationNode(System.Xml.XmlWriter xmlWriter)
		{
		}

		/// <summary>
		/// Same contract as ReadExtendPlcConfigurationNode, applied to unknown children of
		/// IdentHandling.
		/// </summary>
		protected virtual bool ReadExtendIdentHandling(System.Xml.XmlReader xmlReader)
		{
			return false;
		}

		protected virtual void WriteExtendIdentNode(System.Xml.XmlWriter xmlWriter) { }

		private void ReadPlcConfigurationNode(System.Xml.XmlReader xmlReader)
		{
			MetaDataHelper.VerifyPosition(xmlReader, "PlcConfiguration");

			// A missing version attribute gives "0.0" and a missing deviceSubtype gives "unknown".
			this.Version = MetaDataHelper.GetAttributeValue<string>(xmlReader, "version", defaultXmlVersion);

			this.SubType = MetaDataHelper.GetAttributeValue<string>(xmlReader, "deviceSubtype", defaultDeviceSubType);
			

			xmlReader.Read();
			while (MetaDataHelper.ReadToElement(xmlReader))
			{
				switch (xmlReader.LocalName)
				{
					case "IdentHandling":
						ReadIdentHandlingNode(xmlReader);
						break;
					case "Recording":
						ReadRecordingNode(xmlReader);
						break;
					default:
						// Subclass elements are offered to the hook first; anything the hook
						// declines is skipped, so unknown content does not break the import.
						if (!ReadExtendPlcConfigurationNode(xmlReader))
						{
							MetaDataHelper.SkipUnknownElement(xmlReader);
						}
						break;
				}
			}
		}

		private void WritePlcConfigurationNode(System.Xml.XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("PlcConfiguration");

			xmlWriter.WriteAttributeString("version", this.Version);
			xmlWriter.WriteAttributeString("deviceSubtype", this.SubType);

			// This order matches the reading switch, although reading accepts the sections in any
			// order.
			WriteIdentHandlingNode(xmlWriter);
			WriteRecordingNode(xmlWriter);
			WriteExtendPlcConfigurationNode(xmlWriter);

			xmlWriter.WriteEndElement();
		}

		private void ReadIdentHandlingNode(System.Xml.XmlReader xmlReader)
		{
			// With any other flag the whole element is skipped, leaving MaximumUsedUid and the
			// ident data unchanged.
			if (m_IdentManagerXmlFlag == IdentManagerXmlFlag.RefsOnly)
			{
				MetaDataHelper.ReadSubtree(xmlReader, ReadIdentHandlingSubtree);
			}
			else
				xmlReader.Skip();
		}

		private void WriteIdentHandlingNode(System.Xml.XmlWriter xmlWriter)
		{
			// Mirrors the read side: without RefsOnly no IdentHandling element is written.
			if (m_IdentManagerXmlFlag == IdentManagerXmlFlag.RefsOnly)
			{
				xmlWriter.WriteStartElement("IdentHandling");

				MetaDataHelper.WriteAttributeString(xmlWriter, "maximumUsedUid", m_ConfigurationContainer.MaximumUsedUid);
				this.WriteIdentHandlingSubtree(xmlWriter);

				xmlWriter.WriteEndElement();
			}
		}

		private void ReadRecordingNode(System.Xml.XmlReader xmlReader)
		{
			// The Recording element's content is handled entirely by the sample event's own
			// IXmlSerializable implementation.
			IXmlSerializable samplingConfiguration = m_ConfigurationContainer.DeviceConfigurationSampleEvent;
			MetaDataHelper.ReadSubtree(xmlReader, samplingConfiguration.ReadXml);
		}

		private void WriteRecordingNode(System.Xml.XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("Recording");

			m_ConfigurationContainer.DeviceConfigurationSampleEvent.WriteXml(xmlWriter);

			xmlWriter.WriteEndElement();
		}

		private void ReadIdentHandlingSubtree(System.Xml.XmlReader xmlReader)
		{
			MetaDataHelper.VerifyPosition(xmlReader, "IdentHandling");

			// Defaults to 0 when the attribute is absent.
			m_ConfigurationContainer.MaximumUsedUid = MetaDataHelper.GetAttributeValue<int>(xmlReader, "maximumUsedUid", 0);

			try
			{
				xmlReader.Read();

				while (MetaDataHelper.ReadToElement(xmlReader))
				{
					switch (xmlReader.LocalName)
					{
						case "Signals":
							MetaDataHelper.ReadSubtree(xmlReader, ReadSignalsIdentNode);
							break;
						case "SampleEvent":
							MetaDataHelper.ReadSubtree(xmlReader, ReadSampleEventIdentNode);
							break;
						default:
							if (!ReadExtendIdentHandling(xmlReader))
							{
								MetaDataHelper.SkipUnknownElement(xmlReader);
							}
							break;
					}
				}
			}
			catch (IdentManagerException e)
			{
				ExceptionHelper.DefaultErrorHandling(e);
			}
		}

		private void WriteIdentHandlingSubtree(System.Xml.XmlWriter xmlWriter)
		{
			this.WriteSignalIdentNode(xmlWriter);
			this.WriteSampleEventIdentNode(xmlWriter);

			WriteExtendIdentNode(xmlWriter);
		}

		private void ReadSignalsIdentNode(System.Xml.XmlReader xmlReader)
		{
			MetaDataHelper.VerifyPosition(xmlReader, "Signals");

			xmlReader.Read();
			while (MetaDataHelper.ReadToElement(xmlReader))
			{
				if (xmlReader.LocalName == "Signal")
					MetaDataHelper.ReadSubtree(xmlReader, ReadSignalIdentHandlingSubtree);
				else
					MetaDataHelper.SkipUnknownElement(xmlReader);
			}
		}

		private void WriteSignalIdentNode(System.Xml.XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("Signals");

			WriteSignalsIdentHandlingSubtree(xmlWriter);

			xmlWriter.WriteEndElement();
		}

		private void ReadSampleEventIdentNode(System.Xml.XmlReader xmlReader)
		{
			MetaDataHelper.VerifyPosition(xmlReader, "SampleEvent");

			xmlReader.Read();
			// Only the first child element of SampleEvent is passed to the sample event's ident
			// serializer.
			MetaDataHelper.ReadToElement(xmlReader);
			m_ConfigurationContainer.DeviceConfigurationSampleEvent.IdentXmlSerializable.ReadXml(xmlReader);
		}

		private void WriteSampleEventIdentNode(System.Xml.XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("SampleEvent");
			m_ConfigurationContainer.DeviceConfigurationSampleEvent.IdentXmlSerializable.WriteXml(xmlWriter);
			xmlWriter.WriteEndElement();
		}

		private void ReadSignalIdentHandlingSubtree(System.Xml.XmlReader xmlReader)
		{
			MetaDataHelper.VerifyPosition(xmlReader, "Signal");

			// Int32.MaxValue marks a missing signalIdRef, and such a Signal element is ignored.
			int signalId = MetaDataHelper.GetAttributeValue<int>(xmlReader, "signalIdRef", Int32.MaxValue);

			if (signalId == Int32.MaxValue)
				return;

			// Throws an XmlException unless exactly one container signal has this id.
			DeviceConfigurationSignal configurationSignal = GetDeviceConfigurationSignal(signalId, m_ConfigurationContainer.Signals);

			xmlReader.Read();
			while (MetaDataHelper.ReadToElement(xmlReader))
			{
				if (xmlReader.LocalName == "IdentRef")
				{
					IIdentAccess identAccess = configurationSignal;
					// Each IdentRef child is passed to the same signal's ident serializer, so
					// several IdentRef elements all apply to one signal.
					MetaDataHelper.ReadSubtree(xmlReader, subtree => { identAccess.IdentXmlSerializable.ReadXml(subtree); });
				}
				else
					MetaDataHelper.SkipUnknownElement(xmlReader);
			}
		}

		private void WriteSignalsIdentHandlingSubtree(System.Xml.XmlWriter xmlWriter)
		{


			foreach (DeviceConfigurationSignal configurationSignal in m_ConfigurationContainer.Signals)
			{
				var serializer = ((IIdentAccess)configurationSignal).IdentXmlSerializable;
				// Signals without an ident serializer produce no Signal element.
				if (serializer != null)
				{
					xmlWriter.WriteStartElement("Signal");

					MetaDataHelper.WriteAttributeString(xmlWriter, "signalIdRef", configurationSignal.Signal.SignalId);

					serializer.WriteXml(xmlWriter);

					xmlWriter.WriteEndElement();
				}
			}
		}

		private DeviceConfigurationSignal GetDeviceConfigurationSignal(int signalId, System.Collections.Generic.IEnumerable<DeviceConfigurationSignal> deviceConfigurationSignals)
		{
			DeviceConfigurationSignal foundSignal;

			try
			{
				// Single throws InvalidOperationException for both zero and multiple matches. For
				// example, with signal ids 3, 5 and 5, a lookup of 5 or of 7 fails, and either
				// failure becomes an XmlException that keeps the original as its inner exception.
				foundSignal = deviceConfigurationSignals.Single(signal => signal.Signal.SignalId == signalId);
			}
			catch (InvalidOperationException e)
			{
				string errorMessage = string.Format(CultureInfo.InvariantCulture, "There is no signal with the id '{0}' in the configuration signal containeror the id is not unique!",
											signalId);
				throw new XmlException(errorMessage, e);
			}
			return foundSignal;
		}
	}
}
