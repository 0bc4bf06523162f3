/*
 * Exposes the persistent-trace settings of a trace configuration as browsable properties and
 * persists them to XML. These settings are save to card, number of measurements and recording
 * action. Each setter goes through UpdateField, recomputes the cached required memory through the
 * configuration container, and raises change notifications for the properties that depend on the
 * changed value. Whether a property is enabled or read-only is worked out on demand from the
 * device's persistent-trace support, the read-only flag and the trigger mode of the
 * configuration's trigger. While listeners are registered, it also follows device-information
 * changes and the sample event's Duration, because both affect the required memory.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;

using Siemens.Automation.CommonServices.Multiuser;
using Siemens.Automation.ObjectFrame;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.Browsing;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.ViewModel;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.CultureInvariant;

using SCCCR = Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard.ConfigurationContainerConstRef;
using Resources = Siemens.TechTrace.Device.Plc.CultureVariant.Resources;

namespace Siemens.TechTrace.Device.Plc.S71500 {
    internal sealed class DeviceConfigurationPersistentTraces : BrowsablePropertyContainer, IDeviceConfigurationPersistentTraces, IXmlSerializable {
        private const string XmlVersion = "1.0";
        private const string s_PropertyRessourcePrefix = "Property_Configuration";
        /// <summary>
        /// Property metadata shared by all instances and built once in the static constructor.
        /// </summary>
        private static readonly BrowsablePropertyContainerTypeInfo s_PersistentTracesBrowsableTypeInfo;

        /// <summary>
        /// Icon images are shared statically, and each instance only switches its reference between
        /// them.
        /// </summary>
        private static readonly ImageResource s_EmptyIcon;
        private static readonly ImageResource s_OverWriteWarningIcon;

        private readonly MultiLanguageString m_OverWriteProtectionMessage;
        private readonly IConfigurationContainer m_ConfigurationContainer;
        private readonly MultiLanguageString m_RequiredMemoryLabel;
        private readonly ITraceDeviceInformation m_DeviceInformation;
        private readonly IIncompatibleFeatureHelper m_FeatureHelper;
        private readonly IPropertyHelper m_PropertyHelper;

        /// <summary>
        /// When true, every property reports read-only, and the required memory is no longer
        /// recomputed.
        /// </summary>
        private bool m_ReadOnly;
        private bool m_EnableSaveToCard;
        private uint m_NumberOfMeasurements;
        private RecordingAction m_RecordingAction;
        private ImageResource m_OverWriteProtectionIcon;
        /// <summary>
        /// Cached result of CalculateRequiredMemory. It is also loaded as-is from XML and kept
        /// unchanged while read-only or when the device lacks persistent-trace support.
        /// </summary>
        private uint m_RequiredMemory;
        /// <summary>
        /// Adapter of the sample event's Duration property, kept so the handler can be detached
        /// later. It is null while nobody is registered.
        /// </summary>
        private IPropertyAdapter m_SampleEventDurationPa;

        public bool ReadOnly {
            get {
                return m_ReadOnly;
            }
            // An empty property name refreshes every adapter, so each one re-queries IsReadOnly
            // after the flag flips.
            internal set {
                if(m_ReadOnly != value) {
                    m_ReadOnly = value;

                    // Refresh all property adapters. Fire general property change event.:
                    base.OnHostedPropertyChanged(String.Empty, true, false);
                }
            }
        }

        public System.Drawing.Bitmap OverWriteProtectionIcon {
            get { return m_OverWriteProtectionIcon.Bitmap(); }
        }

        public string OverWriteProtectionMessage {
            get {
                // The message is non-empty only for the Overwrite action, matching the warning
                // icon.
                if(m_RecordingAction != RecordingAction.Overwrite) {
                    return String.Empty;
                }

                return m_OverWriteProtectionMessage.ToString();
            }
        }

        public string PersistentTracesClass {
            get {
                return m_ConfigurationContainer.ConfigurationName;
            }
        }

        public bool EnableSaveToCard {
            get {
                return m_EnableSaveToCard;
            }
            set {
                // When the feature helper refuses to enable the setting, the field stays
                // unchanged. The change notification still fires so the view re-reads the old
                // value and drops the user's edit.
                if(value && !m_FeatureHelper.CanEnableTrace2Card(m_ConfigurationContainer)) {
                    this.OnHostedPropertyChanged(nameof(SCCCR.PersGlobalFeatures.EnableSaveToCard), new PropertyAdapterUpdateEventArgs(true, false));
                    return;
                }

                // The dependent work runs only when UpdateField reports a change.
                // NumberOfMeasurements and RecordingAction are refreshed because IsEnabled derives
                // their enabled state from this flag.
                if(UpdateField(ref m_EnableSaveToCard, value, nameof(SCCCR.PersGlobalFeatures.EnableSaveToCard))) {
                    UpdateRequiredMemory();

                    // depending properties
                    base.OnHostedPropertyChanged("RequiredMemoryDescription", true, false);
                    base.OnHostedPropertyChanged(nameof(SCCCR.PersGlobalFeatures.NumberOfMeasurements), true, false);
                    base.OnHostedPropertyChanged(nameof(SCCCR.PersGlobalFeatures.RecordingAction), true, false);

                    OnObjectChanged();
                }
            }
        }

        public uint NumberOfMeasurements {
            get {
                return m_NumberOfMeasurements;
            }
            set {
                // Changing the count changes the memory estimate, which is recomputed before the
                // description is refreshed so the view reads the new number.
                if(UpdateField(ref m_NumberOfMeasurements, value, nameof(SCCCR.PersGlobalFeatures.NumberOfMeasurements))) {
                    UpdateRequiredMemory();

                    // depending properties
                    base.OnHostedPropertyChanged("RequiredMemoryDescription", true, false);

                    OnObjectChanged();
                }
            }
        }

        public string RequiredMemoryLabel {
            get {
                return m_RequiredMemoryLabel.ToString();
            }
        }

        public string RequiredMemoryDescription {
            get {
                // The description is shown only while saving to card is enabled, and it formats
                // the cached m_RequiredMemory rather than recalculating it.
                if(m_EnableSaveToCard) {
                    return String.Format(Resources.RequiredMemoryDescription, m_RequiredMemory);
                }

                return String.Empty;
            }
        }

        public RecordingAction RecordingAction {
            get {
                return m_RecordingAction;
            }
            set {
                // Memory and icon are updated before the notifications so that views reading the
                // icon, message and description get the new state.
                if(UpdateField(ref m_RecordingAction, value, nameof(SCCCR.PersGlobalFeatures.RecordingAction))) {
                    UpdateRequiredMemory();
                    UpdateOverWriteProtection();

                    // depending properties
                    base.OnHostedPropertyChanged(nameof(OverWriteProtectionIcon), true, false);
                    base.OnHostedPropertyChanged(nameof(OverWriteProtectionMessage), true, false);
                    base.OnHostedPropertyChanged("RequiredMemoryDescription", true, false);

                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Lets other code in the assembly force a single adapter to refresh by name.
        /// </summary>
        internal void FirePropertyAdapterUpdate(string adapterName) {
            base.OnHostedPropertyChanged(adapterName, true, false);
        }

        /// <summary>
        /// Registers eight hosted property descriptors under one group keyed by
        /// PersistentTracesClass, with labels taken from resources using the Property_Configuration
        /// prefix.
        /// </summary>
        static DeviceConfigurationPersistentTraces() {
            Type rt = typeof(Resources);
            Type ct = typeof(DeviceConfigurationPersistentTraces);
            string typeName = ct.FullName;
            MultiLanguageString typeLabel = new MultiLanguageString(nameof(Resources.TypeName_DeviceConfigurationPersistentTraces), rt);
            MultiLanguageString typeDescription = new MultiLanguageString(nameof(Resources.TypeName_DeviceConfigurationPersistentTracesPlural), rt);

            HostedPropertyDescriptor[] properties = new HostedPropertyDescriptor[]{
                MetaDataHelper.CreateDescriptor(rt, ct, s_PropertyRessourcePrefix, nameof(SCCCR.PersGlobalFeatures.PersistentTracesClass)),
                MetaDataHelper.CreateDescriptor(rt, ct, s_PropertyRessourcePrefix, nameof(SCCCR.PersGlobalFeatures.EnableSaveToCard)),
                MetaDataHelper.CreateDescriptor(rt, ct, s_PropertyRessourcePrefix, nameof(SCCCR.PersGlobalFeatures.NumberOfMeasurements)),
                MetaDataHelper.CreateDescriptor(rt, ct, s_PropertyRessourcePrefix, nameof(SCCCR.PersGlobalFeatures.RequiredMemoryLabel)),
                MetaDataHelper.CreateDescriptor(rt, ct, s_PropertyRessourcePrefix, nameof(SCCCR.PersGlobalFeatures.RequiredMemoryDescription)),
                MetaDataHelper.CreateDescriptor(rt, ct, s_PropertyRessourcePrefix, nameof(SCCCR.PersGlobalFeatures.RecordingAction)),
                MetaDataHelper.CreateDescriptor(rt, ct, s_PropertyRessourcePrefix, nameof(SCCCR.PersGlobalFeatures.OverWriteProtectionIcon)),
                MetaDataHelper.CreateDescriptor(rt, ct, s_PropertyRessourcePrefix, nameof(SCCCR.PersGlobalFeatures.OverWriteProtectionMessage))
            };

            s_PersistentTracesBrowsableTypeInfo = new BrowsablePropertyContainerTypeInfo(typeName, typeLabel, typeDescription, null);
            s_PersistentTracesBrowsableTypeInfo.AddProperties(nameof(SCCCR.PersGlobalFeatures.PersistentTracesClass), properties);

            s_EmptyIcon = new ImageResource(DeviceIconsProvider.EmptyIcon);
            s_OverWriteWarningIcon = new ImageResource(DeviceIconsProvider.ICO_Warning);
        }

        /// <summary>
        /// Device information is captured once from the configuration. Several overrides below
        /// dereference it without checking, while ReadXml treats null as no persistent-trace
        /// support.
        /// </summary>
        public DeviceConfigurationPersistentTraces(IConfigurationContainer configuration, IServiceProvider serviceProvider, bool readOnly)
            : base(s_PersistentTracesBrowsableTypeInfo, BusinessLogicHelper.GetService<IWorkingContext>(serviceProvider)) {

            ExceptionHelper.ThrowIfNull(configuration, nameof(configuration));

            m_ReadOnly = readOnly;
            m_ConfigurationContainer = configuration;
            m_DeviceInformation = configuration.DeviceInformation;
            // The icon starts empty whatever the recording action is, and changes only through the
            // RecordingAction setter or ReadXml.
            m_OverWriteProtectionIcon = s_EmptyIcon;
            m_RequiredMemoryLabel = new MultiLanguageString(nameof(Resources.Property_ConfigurationRequiredMemoryLabel), typeof(Resources));
            m_OverWriteProtectionMessage = new MultiLanguageString(nameof(Resources.PersistentTraces_OverwriteProtection), typeof(Resources));

            m_PropertyHelper = PropertyHelper.Instance;
            m_FeatureHelper = IncompatibleFeatureHelper.Instance;
        }

        #region -- IXmlSerializable --

        /// <summary>
        /// Method always returns null
        /// </summary>
        /// <returns></returns>
        XmlSchema IXmlSerializable.GetSchema() {
            // No schema is supplied. Reading and writing rely on the explicit element names used
            // in ReadXml and WriteXml.
            return null;
        }

        /// <summary>
        /// The reader must be positioned on the PersistentTraces element. Its children may come in
        /// any order, unknown ones are skipped, and an absent child leaves its field unchanged.
        /// Fields are written directly, so setter checks such as the feature helper and memory
        /// recalculation do not run.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader) {
            if(reader == null) {
                throw new ArgumentNullException("reader");
            }

            MetaDataHelper.VerifyPosition(reader, nameof(SCCCR.PersistentTraces));
            reader.Read();  // read object start

            while(MetaDataHelper.ReadToElement(reader)) {
                switch(reader.LocalName) {
                case nameof(SCCCR.PersGlobalFeatures.EnableSaveToCard):
                    // The save-to-card flag is forced to false when the device lacks
                    // persistent-trace support, whatever the attribute says. Otherwise a missing
                    // attribute reads as false.
                    m_EnableSaveToCard = (m_DeviceInformation != null && m_DeviceInformation.SupportsPersistentTraces) ?
                        MetaDataHelper.GetAttributeValue(reader, "enableSaveToCard", false) :
                        false;
                    reader.Skip();
                    break;
                case nameof(SCCCR.PersGlobalFeatures.NumberOfMeasurements):
                    // Defaults apply when the attribute is missing: 1 measurement, Deactivate for
                    // the recording action, and 0 for the stored required memory.
                    m_NumberOfMeasurements = MetaDataHelper.GetAttributeValue(reader, "numberOfMeasurements", (uint)1);
                    reader.Skip();
                    break;
                case nameof(SCCCR.PersGlobalFeatures.RecordingAction):
                    m_RecordingAction = MetaDataHelper.GetAttributeValue(reader, "recordingAction", RecordingAction.Deactivate);
                    // The icon must be updated here because the field bypasses the RecordingAction
                    // setter.
                    UpdateOverWriteProtection();
                    reader.Skip();
                    break;
                case nameof(SCCCR.PersGlobalFeatures.RequiredMemory):
                    m_RequiredMemory = MetaDataHelper.GetAttributeValue(reader, "requiredMemory", (uint)0);
                    reader.Skip();
                    break;
                default:
                    MetaDataHelper.SkipUnknownElement(reader);
                    break;
                }
            }

            // updates all properties after xml read
            base.OnHostedPropertyChanged(string.Empty, true, false);
            this.OnObjectChanged();
        }

        /// <summary>
        /// Writes only the four child elements, each carrying one attribute, and not the enclosing
        /// element that ReadXml expects. The flag is written through bool.ToString as True or
        /// False, and the action as its enum name. Writing NumberOfMeasurements 5 and reading it
        /// back restores 5.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer) {
            if(writer == null) {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement(nameof(SCCCR.PersGlobalFeatures.EnableSaveToCard));
            writer.WriteAttributeString("enableSaveToCard", EnableSaveToCard.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(nameof(SCCCR.PersGlobalFeatures.NumberOfMeasurements));
            MetaDataHelper.WriteAttributeString(writer, "numberOfMeasurements", (ulong)NumberOfMeasurements);
            writer.WriteEndElement();

            writer.WriteStartElement(nameof(SCCCR.PersGlobalFeatures.RecordingAction));
            writer.WriteAttributeString("recordingAction", RecordingAction.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(nameof(SCCCR.PersGlobalFeatures.RequiredMemory));
            MetaDataHelper.WriteAttributeString(writer, "requiredMemory", (ulong)m_RequiredMemory);
            writer.WriteEndElement();
        }

        #endregion -- IXmlSerializable --

        /// <summary>
        /// Without device support, every property is disabled. Save to card is enabled only when a
        /// real trigger mode is set. The count and the action are enabled only while save to card
        /// is on, so with TriggerMode.NoTrigger all three are off.
        /// </summary>
        protected override bool IsEnabled(IPropertyAdapter propertyAdapter) {
            if(propertyAdapter == null) {
                throw new ArgumentNullException(nameof(propertyAdapter));
            }

            if(!m_DeviceInformation.SupportsPersistentTraces) {
                return false;
            }

            switch(propertyAdapter.PropertyName) {
            case nameof(SCCCR.PersGlobalFeatures.EnableSaveToCard):
                TriggerMode mode = m_ConfigurationContainer.DeviceConfigurationTrigger.TriggerMode;
                return (mode != TriggerMode.Unset && mode != TriggerMode.NoTrigger);
            case nameof(SCCCR.PersGlobalFeatures.NumberOfMeasurements):
            case nameof(SCCCR.PersGlobalFeatures.RecordingAction):
                return EnableSaveToCard;
            default:
                return base.IsEnabled(propertyAdapter);
            }
        }

        /// <summary>
        /// Read-only is checked before anything else, then device support. The three editable
        /// properties are locked under the same trigger condition that disables save to card in
        /// IsEnabled. The save-to-card flag itself does not affect read-only state.
        /// </summary>
        protected override bool IsReadOnly(IPropertyAdapter propertyAdapter) {
            if(propertyAdapter == null) {
                throw new ArgumentNullException(nameof(propertyAdapter));
            }

            if(m_ReadOnly) {
                return true;
            }

            if(!m_DeviceInformation.SupportsPersistentTraces) {
                return true;
            }

            switch(propertyAdapter.PropertyName) {
            case nameof(SCCCR.PersGlobalFeatures.EnableSaveToCard):
            case nameof(SCCCR.PersGlobalFeatures.NumberOfMeasurements):
            case nameof(SCCCR.PersGlobalFeatures.RecordingAction):
                TriggerMode mode = m_ConfigurationContainer.DeviceConfigurationTrigger.TriggerMode;
                return (mode == TriggerMode.Unset || mode == TriggerMode.NoTrigger);
            default:
                return base.IsReadOnly(propertyAdapter);
            }
        }

        protected override object GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType) {
            if(propertyAdapter == null) {
                throw new ArgumentNullException("propertyAdapter");
            }

            // The recording action gets display names from resources with the RecordingActionEnum_
            // prefix, and the icon gets a bitmap converter. Every other property and service type
            // falls back to the base.
            if(serviceType == typeof(TypeConverter)) {
                switch(propertyAdapter.PropertyName) {
                case nameof(SCCCR.PersGlobalFeatures.RecordingAction):
                    return new EnumTypeConverter<RecordingAction>("RecordingActionEnum_", typeof(Resources));
                case nameof(SCCCR.PersGlobalFeatures.OverWriteProtectionIcon):
                    return new BitmapTypeConverter();
                }
            }

            return base.GetAdapterService(propertyAdapter, serviceType);
        }

        /// <summary>
        /// Extends the image converter so it also reports that it can convert to Bitmap.
        /// </summary>
        private class BitmapTypeConverter : System.Drawing.ImageConverter {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
                if(destinationType == typeof(System.Drawing.Bitmap)) {
                    return true;
                }

                return base.CanConvertTo(context, destinationType);
            }
        }

        /// <summary>
        /// The two external subscriptions exist only while someone listens to this container. The
        /// null check keeps the Duration handler from being attached twice. The cast throws if the
        /// sample event does not implement IPropertyContainer.
        /// </summary>
        protected override void OnFirstEventRegistration() {
            base.OnFirstEventRegistration();

            m_DeviceInformation.TraceDeviceInformationChanged += OnTraceDeviceInformationChanged;

            if(m_SampleEventDurationPa == null) {
                IPropertyContainer pc = (IPropertyContainer)m_ConfigurationContainer.DeviceConfigurationSampleEvent;
                m_PropertyHelper.AttachPropertyChangedEvent(pc, nameof(SCCCR.DeviceConfigurationSampleEvent.Duration), OnSampleEventDurationChanged, out m_SampleEventDurationPa);
            }
        }

        /// <summary>
        /// This mirrors registration in reverse order. Clearing the adapter lets the next first
        /// registration attach again.
        /// </summary>
        protected override void OnLastEventUnregistration() {
            m_DeviceInformation.TraceDeviceInformationChanged -= OnTraceDeviceInformationChanged;

            if(m_SampleEventDurationPa != null) {
                m_PropertyHelper.DetachPropertyChangedEvent(m_SampleEventDurationPa, OnSampleEventDurationChanged);
                m_SampleEventDurationPa = null;
            }

            base.OnLastEventUnregistration();
        }

        /// <summary>
        /// The core object is resolved through the configuration container rather than this
        /// container.
        /// </summary>
        protected override object GetService(Type serviceType) {
            if(serviceType == typeof(ICoreObject)) {
                return BusinessLogicHelper.GetService<ICoreObject>(m_ConfigurationContainer);
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Computes a fresh value each time from the current measurement count and does not update
        /// the cache.
        /// </summary>
        public uint CalculateRequiredMemory() {
            return m_ConfigurationContainer.CalculateRequiredMemory(NumberOfMeasurements);
        }

        /// <summary>
        /// Device capabilities affect memory, enabled state and read-only state, so all dependent
        /// properties are refreshed.
        /// </summary>
        private void OnTraceDeviceInformationChanged(object sender, EventArgs e) {
            UpdateRequiredMemory();

            // depending properties
            base.OnHostedPropertyChanged(nameof(SCCCR.PersGlobalFeatures.EnableSaveToCard), true, false);

            base.OnHostedPropertyChanged("RequiredMemoryDescription", true, false);
            base.OnHostedPropertyChanged(nameof(SCCCR.PersGlobalFeatures.NumberOfMeasurements), true, false);
            base.OnHostedPropertyChanged(nameof(SCCCR.PersGlobalFeatures.RecordingAction), true, false);
            base.OnHostedPropertyChanged("RequiredMemoryDescription", true, false);
        }

        /// <summary>
        /// A change in the sample event's duration affects only the memory estimate and its
        /// description.
        /// </summary>
        private void OnSampleEventDurationChanged(object sender, PropertyAdapterUpdateEventArgs e) {
            UpdateRequiredMemory();

            // depending properties
            base.OnHostedPropertyChanged("RequiredMemoryDescription", true, false);
        }

        private void UpdateOverWriteProtection() {
            m_OverWriteProtectionIcon = (m_RecordingAction == RecordingAction.Overwrite) ? s_OverWriteWarningIcon : s_EmptyIcon;
        }

        /// <summary>
        /// In read-only mode, or without device support, the previous value (for example one loaded
        /// from XML) is kept.
        /// </summary>
        private void UpdateRequiredMemory() {
            if(!ReadOnly && m_DeviceInformation.SupportsPersistentTraces) {
                m_RequiredMemory = CalculateRequiredMemory();
            }
        }
    }
}
