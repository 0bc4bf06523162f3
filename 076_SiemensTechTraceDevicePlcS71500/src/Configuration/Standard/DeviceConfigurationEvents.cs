/*
 * Holds the events part of a trace device configuration: one setting,
 * IncludeTechnologyObjectEvents, plus a read-only flag. The setting is exposed as a hosted
 * property whose descriptor is built once in the static constructor. IsEnabled ties the property
 * to whether the device supports technology object event recording, and IsReadOnly ties it to the
 * flag. The incompatible feature helper can refuse an attempt to enable the setting. ReadXml
 * expects the reader on an Events element and reads the setting through its property setter, while
 * WriteXml writes only the inner element and no Events element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard
{
    internal sealed class DeviceConfigurationEvents : PropertyContainer, IDeviceConfigurationEvents
    {
        /// <summary>
        /// Combined with a property name to look up that property's display resources.
        /// </summary>
        private const string s_PropertyResourcePrefix = "Property_Configuration_Events_";
        private const string s_EnableToRecordingElement = "IncludeTechnologyObjectEvents";

        private const string s_XmlAttributeValue = "value";

        /// <summary>
        /// Shared by all instances and passed to the base constructor.
        /// </summary>
        private static readonly IList<HostedPropertyDescriptor> s_HostedPropertyDescriptors;
        private readonly ITraceDeviceInformation m_DeviceInformation;
        private readonly IIncompatibleFeatureHelper m_FeatureHelper;
        private readonly IConfigurationContainer m_ConfigurationContainer;

        bool m_ReadOnly;
        bool m_IncludeTechnologyObjectEvents;

        static DeviceConfigurationEvents()
        {
            var resourceType = typeof(Resources);
            var objectType = typeof(DeviceConfigurationEvents);

            s_HostedPropertyDescriptors = new List<HostedPropertyDescriptor>
            {
                MetaDataHelper.CreateDescriptor(resourceType, objectType, s_PropertyResourcePrefix, s_EnableToRecordingElement)
            };
        }

        public DeviceConfigurationEvents(
            IConfigurationContainer configurationContainer,
            ITraceDeviceInformation deviceInformation,
            IServiceProvider serviceProvider,
            bool readOnly)
            : base(s_HostedPropertyDescriptors, BusinessLogicHelper.GetService<ICommandProcessor>(serviceProvider))
        {
            m_ConfigurationContainer = configurationContainer;
            m_ReadOnly = readOnly;
            m_DeviceInformation = deviceInformation;
            // Taken from the shared helper instance, not from the service provider.
            m_FeatureHelper = IncompatibleFeatureHelper.Instance;
        }

        public bool ReadOnly
        {
            get => m_ReadOnly;
            set
            {
                // Notification is raised only on an actual change, and it uses an empty property
                // name.
                if (m_ReadOnly != value)
                {
                    m_ReadOnly = value;
                    OnHostedPropertyChanged(string.Empty, true);
                }
            }
        }

        public bool IncludeTechnologyObjectEvents
        {
            get => m_IncludeTechnologyObjectEvents;
            set
            {
                // Enabling is refused when the device supports TO event recording but the helper
                // reports that the current configuration cannot enable it. In that case the field
                // stays unchanged and only an adapter update is raised. When the device lacks
                // support, the value is stored without this check.
                if (value && m_DeviceInformation.SupportsToEventRecording && !m_FeatureHelper.CanEnableToEvents(m_ConfigurationContainer))
                {
                    OnHostedPropertyChanged(s_EnableToRecordingElement, new PropertyAdapterUpdateEventArgs(true));
                    return;
                }

                UpdateField(ref m_IncludeTechnologyObjectEvents, value, s_EnableToRecordingElement);
            }
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Reading must start on the Events element; the first Read moves inside it.
            ExceptionHelper.ThrowIfNull(reader, nameof(reader));

            MetaDataHelper.VerifyPosition(reader, "Events");

            reader.Read();

            // Each child element is handled in turn, and unknown ones are skipped so they do not
            // stop the read.
            while (MetaDataHelper.ReadToElement(reader))
            {
                if (reader.LocalName == s_EnableToRecordingElement)
                {
                    // Assigning through the setter applies the same feature check as interactive
                    // edits, so a stored true can be refused on load.
                    IncludeTechnologyObjectEvents = MetaDataHelper.GetAttributeValue<bool>(reader, s_XmlAttributeValue);
                    reader.Skip();
                }
                else
                {
                    MetaDataHelper.SkipUnknownElement(reader);
                }
            }

            // Raised once, after all child elements are read.
            OnObjectChanged();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            ExceptionHelper.ThrowIfNull(writer, nameof(writer));

            writer.WriteStartElement(s_EnableToRecordingElement);
            // bool.ToString writes "True" or "False".
            writer.WriteAttributeString(s_XmlAttributeValue, IncludeTechnologyObjectEvents.ToString());
            writer.WriteEndElement();
        }

        protected override bool IsEnabled(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

            if (propertyAdapter.PropertyName == s_EnableToRecordingElement)
            {
                // Enabled only when the device supports TO event recording, regardless of the base
                // rules.
                return m_DeviceInformation.SupportsToEventRecording;
            }

            return base.IsEnabled(propertyAdapter);
        }

        protected override bool IsReadOnly(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

            if (propertyAdapter.PropertyName == s_EnableToRecordingElement)
            {
                // The read-only state follows the flag from the constructor or from ReadOnly.
                return m_ReadOnly;
            }

            return base.IsReadOnly(propertyAdapter);
        }
    }
}
