/*
 * Manages the recording duration of a trace's sample event. Duration is always stored as a sample
 * count. DurationUnit only chooses whether it is entered and shown as samples or seconds, using
 * the inherited cycle time conversion, and DurationDescription shows the other form. An upper
 * limit, DurationMaximum, is derived from the large buffer size and the configured signals.
 * SetDurationToMaximum recomputes it at construction, after XML load, on configuration and
 * full-buffer changes and on first event registration; it clamps Duration to the limit and pins
 * Duration to it while the full-buffer option is on. Changes cascade as notifications to the
 * description properties and to the trigger's pre-trigger properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.ViewModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.TechTrace.Editor.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.Interfaces;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard
{
    internal sealed class DeviceConfigurationSampleEvent : BaseDeviceConfigurationSampleEvent, IDeviceConfigurationSampleEvent
    {
        /// <summary>
        /// Prefix for the resources of the five properties registered in the static constructor.
        /// </summary>
        private const string s_PropertyResourcePrefix = "Property_Configuration_SampleEvent_";

        private static class XmlNode
        {
            public const string Duration = "Duration";
        }

        private static class XmlAttribute
        {
            public const string Value = "value";
            public const string Unit = "unit";
            public const string UseFullBuffer = "useFullBuffer";
        }

        /// <summary>
        /// Bundles the resource type and owning type passed to each descriptor Create call.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct BoundTypeAndResources
        {
            public Type resourceType;
            public Type objectType;
        }

        private readonly uint m_LargeBufferSizeAvailable;
        private readonly IConfigurationContainer m_ConfigurationContainer;

        static HostedPropertyDescriptor Create(string propertyName, ref BoundTypeAndResources boundTypeAndResources)
        {
            return MetaDataHelper.CreateDescriptor(boundTypeAndResources.resourceType, boundTypeAndResources.objectType, s_PropertyResourcePrefix, propertyName);
        }

        static DeviceConfigurationSampleEvent()
        {
            BoundTypeAndResources commonPropertyHelper;
            commonPropertyHelper.resourceType = typeof(Resources);
            commonPropertyHelper.objectType = typeof(DeviceConfigurationSampleEvent);

            HostedPropertyDescriptor[] hostedPropertyDescriptors =
            {
                Create("Duration", ref commonPropertyHelper),
                Create("DurationUnit", ref commonPropertyHelper),
                Create("DurationDescription", ref commonPropertyHelper),
                Create("UseDurationFullBuffer", ref commonPropertyHelper),
                Create("MaximumDuration", ref commonPropertyHelper)
            };

            // The descriptors are added to the shared browsable type info under SampleEventClass
            // rather than kept in a field of this class.
            s_SampleEventBrowsableTypeInfo.AddProperties("SampleEventClass", hostedPropertyDescriptors);
        }

        /// <summary>
        /// The default of 2000 samples matches the default used when the XML attribute is missing;
        /// the constructor may lower it to the maximum.
        /// </summary>
        private uint m_Duration = 2000;
        private DurationUnit m_DurationUnit;
        private bool m_UseDurationFullBuffer;

        public DeviceConfigurationSampleEvent(
            IConfigurationContainer configuration,
            IServiceProvider services,
            bool readOnly,
            bool useIdent,
            IObservableList<DeviceConfigurationSignal> signals,
            uint largeBufferSizeAvailable,
            ICoreObject deviceCoreObject)
            : base(configuration, services, readOnly, useIdent, signals, deviceCoreObject)
        {
            m_ConfigurationContainer = configuration;
            m_LargeBufferSizeAvailable = largeBufferSizeAvailable;
            // Runs after the base constructor and after the buffer size is stored, so the maximum
            // can be computed from both.
            SetDurationToMaximum();
        }

        public uint Duration
        {
            get => m_Duration;
            set
            {
                // Only a real change updates the description and marks the object changed.
                if (UpdateField(ref m_Duration, value))
                {
                    OnHostedPropertyChanged("DurationDescription", true);
                    OnObjectChanged();
                }
            }
        }

        public DurationUnit DurationUnit
        {
            get => m_DurationUnit;
            set
            {
                if (UpdateField(ref m_DurationUnit, value))
                {
                    // Duration is refreshed because its displayed text depends on the unit, even
                    // though the stored sample count does not change.
                    OnHostedPropertyChanged("Duration", true);
                    OnHostedPropertyChanged("DurationDescription", true);
                    OnObjectChanged();
                }
            }
        }

        public string DurationDescription
        {
            get
            {
                // Without a cycle time no conversion is possible, so the description is empty. In
                // Sample unit it shows the seconds for the stored count; in Second unit it shows
                // the stored count as samples.
                if (SampleEventCycleTime > 0)
                {
                    switch (DurationUnit)
                    {
                        case DurationUnit.Sample:
                            var timeSpan = CalculateDurationTime(Duration);
                            return string.Format(CultureInfo.InvariantCulture, Resources.DurationDescription_Duration, timeSpan.TotalSeconds);
                        case DurationUnit.Second:
                            return string.Format(Resources.DurationDescription_Samples, Duration);
                    }
                }

                return string.Empty;
            }
        }

        public bool UseDurationFullBuffer
        {
            get => m_UseDurationFullBuffer;
            set
            {
                if (UpdateField(ref m_UseDurationFullBuffer, value))
                {
                    // The maximum is applied before notifying, so turning the option on sets
                    // Duration to DurationMaximum first. Turning it off keeps the current value.
                    SetDurationToMaximum();
                    OnHostedPropertyChanged("Duration", new PropertyAdapterUpdateEventArgs(true));

                    OnHostedPropertyChanged("DurationDescription", true);

                    OnObjectChanged();
                }
            }
        }

        public uint DurationMaximum { get; private set; }

        public string MaximumDuration
        {
            get
            {
                // With a cycle time, the text shows both the sample count and its seconds;
                // otherwise it shows only the count.
                if (SampleEventCycleTime > 0)
                {
                    var timeSpan = CalculateDurationTime(DurationMaximum);
                    return string.Format(CultureInfo.InvariantCulture, Resources.MaximumDuration_SamplesDuration, DurationMaximum, timeSpan.TotalSeconds);
                }
                return string.Format(Resources.MaximumDuration_Samples, DurationMaximum);
            }
        }

        protected override Version OnGetVersion(bool getHighestVersion)
        {
            // Sample units fit version 1.0. Any other unit forces 2.1, even when the lowest
            // version is requested.
            var version = getHighestVersion ? new Version(s_XmlVersion_2_1) : new Version(s_XmlVersion_1_0);
            if (DurationUnit != DurationUnit.Sample)
            {
                version = new Version(s_XmlVersion_2_1);
            }

            return version;
        }

        protected override bool OnReadXml(XmlReader reader)
        {
            ExceptionHelper.ThrowIfNull(reader, nameof(reader));

            var isProcessed = false;
            // Only the Duration element is consumed here; false means the element was not handled.
            if (reader.LocalName == XmlNode.Duration)
            {
                // Fields are set directly, bypassing the setters, so no notifications fire and no
                // clamping happens until AfterReadXml.
                m_Duration = MetaDataHelper.GetAttributeValue(reader, XmlAttribute.Value, 2000U);
                m_DurationUnit = MetaDataHelper.GetAttributeValue(reader, XmlAttribute.Unit, DurationUnit.Sample);
                m_UseDurationFullBuffer = MetaDataHelper.GetAttributeValue(reader, XmlAttribute.UseFullBuffer, false);
                reader.Skip();
                isProcessed = true;
            }

            return isProcessed;
        }

        protected override void AfterReadXml()
        {
            // Clamps the loaded duration to the maximum for the current signals and applies the
            // full-buffer option.
            SetDurationToMaximum();
        }

        protected override void OnWriteXml(XmlWriter writer)
        {
            ExceptionHelper.ThrowIfNull(writer, nameof(writer));

            writer.WriteStartElement(XmlNode.Duration);
            // The count is written as an unsigned attribute, the unit as its enum name and the
            // flag in invariant culture.
            MetaDataHelper.WriteAttributeString(writer, XmlAttribute.Value, (ulong)m_Duration);
            writer.WriteAttributeString(XmlAttribute.Unit, DurationUnit.ToString());
            writer.WriteAttributeString(XmlAttribute.UseFullBuffer, UseDurationFullBuffer.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        protected override bool IsEnabled(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

            switch (propertyAdapter.PropertyName)
            {
                case "Duration":
                    // With the full-buffer option, Duration is fixed to the maximum, so it is
                    // disabled here and read-only below.
                    return !UseDurationFullBuffer;
            }

            return base.IsEnabled(propertyAdapter);
        }

        protected override bool IsReadOnly(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

            // The whole object's read-only state overrides every per-property rule.
            if (ReadOnly)
                return true;

            switch (propertyAdapter.PropertyName)
            {
                case "Duration":
                    return UseDurationFullBuffer;
            }

            return base.IsReadOnly(propertyAdapter);
        }

        protected override void OnUpdateConfigurationProperties()
        {
            SetDurationToMaximum();
            OnHostedPropertyChanged("DurationDescription", true);
            OnHostedPropertyChanged("MaximumDuration", true);
            OnHostedPropertyChanged(nameof(Duration), true);
            // The trigger is told to refresh its pre-trigger description as well.
            m_ConfigurationContainer.DeviceConfigurationTrigger.FirePropertyAdapterUpdate("PreTriggerDescription");
        }

        protected override ErrorState OnDetermineErrorDescription(ErrorState errorState, ref ICollection<MultiLanguageString> errorStrings)
        {
            MultiLanguageString errorInfo;
            // Only the Duration property's adapter error is considered. Of its state and the
            // incoming one, the larger enum value is kept, and its message is added.
            ErrorState result = BusinessLogicHelper.GetPropertyAdapterErrorState(this, nameof(Duration), out errorInfo);
            if (result != ErrorState.Okay)
            {
                errorState = result > errorState ? result : errorState;
                errorStrings.Add(errorInfo);
            }

            return errorState;
        }

        protected override object GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

            switch (propertyAdapter.PropertyName)
            {
                case nameof(Duration):
                    if (serviceType == typeof(IPropertyValidateValue))
                    {
                        return new SimpleValidator<uint>(
                            (uint inputValue, ITypeDescriptorContext context, CultureInfo cultureInfo, IErrorInfo errorInfo) =>
                            {
                                string errorMessage;
                                // Accepts 2 through DurationMaximum. The validator always returns
                                // true and reports problems through errorInfo.
                                errorInfo.ErrorState = RangeValidator.ValidateRange((int)inputValue, 2, nameof(Resources.DurationValueToSmall), (int)DurationMaximum, nameof(Resources.DurationValueToBig), out errorMessage);
                                errorInfo.ErrorDescription = errorMessage;
                                return true;
                            });
                    }
                    else if (serviceType == typeof(TypeConverter))
                    {
                        // Text is converted in the current DurationUnit. Input goes from samples
                        // or seconds to a sample count, with 2 and DurationMaximum passed as
                        // bounds, and the count is shown back in the same unit.
                        return new SimpleTypeConverter(
                            (ITypeDescriptorContext context, Type sourceType) => { return sourceType == typeof(string); },
                            (ITypeDescriptorContext context, Type destinationType) => { return destinationType == typeof(string); },
                            (ITypeDescriptorContext context, CultureInfo culture, object value) => { return (uint)ConvertFrom(value, m_DurationUnit.ToTimeUnit(), Reduction, 2, DurationMaximum); },
                            (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) => { return ConvertTo(Convert.ToInt64(value), m_DurationUnit.ToTimeUnit(), Reduction); });
                    }
                    break;
                case nameof(DurationUnit):
                    if (serviceType == typeof(TypeConverter))
                    {
                        var typeConverter = new EnumTypeConverter<DurationUnit>("DurationUnitEnum_", typeof(Resources));
                        // The offered units depend on whether a cycle time exists.
                        typeConverter.SetStandardValues(GetDurationUnits());
                        return typeConverter;
                    }
                    break;
            }

            return base.GetAdapterService(propertyAdapter, serviceType);
        }

        protected override void OnFirstEventRegistration()
        {
            base.OnFirstEventRegistration();
            SetDurationToMaximum();
        }

        protected override void OnSampleEventUpdated()
        {
            // Without a cycle time seconds cannot be computed, so both Duration and the trigger's
            // pre-trigger fall back to samples.
            if (SampleEventCycleTime == 0)
            {
                DurationUnit = DurationUnit.Sample;
                var trigger = m_ConfigurationContainer.DeviceConfigurationTrigger;
                trigger.PreTriggerUnit = PreTriggerUnit.Sample;
            }
            OnHostedPropertyChanged("Duration", true);
            OnHostedPropertyChanged("DurationUnit", true);
            OnHostedPropertyChanged("DurationDescription", true);
        }

        protected override void OnSampleEventCycleTimeUpdated()
        {
            // Refreshes every display computed from the cycle time, including the trigger's
            // pre-trigger properties.
            OnHostedPropertyChanged("Duration", true);
            OnHostedPropertyChanged("DurationDescription", true);
            OnHostedPropertyChanged("MaximumDuration", true);

            var trigger = m_ConfigurationContainer.DeviceConfigurationTrigger;
            trigger.FirePropertyAdapterUpdate("PreTriggerDescription");
            trigger.FirePropertyAdapterUpdate("PreTrigger");
            trigger.FirePropertyAdapterUpdate("PreTriggerLabel");
        }

        private void SetDurationToMaximum()
        {
            DurationMaximum = CalculateDurationMaximumInSamples();

            // Duration is lowered when it exceeds the maximum, or set to it while full buffer is
            // on. Both cases go through the setter and raise notifications.
            if (Duration > DurationMaximum || m_UseDurationFullBuffer)
            {
                Duration = DurationMaximum;
            }
        }

        private uint CalculateDurationMaximumInSamples()
        {
            // Buffers smaller than 32 give a maximum of 0.
            if (m_LargeBufferSizeAvailable < 32)
                return 0;

            // Each signal with BitSize 0 or 1 counts as 1, and larger ones count as BitSize / 8; a
            // null signal list counts as 0.
            var bitSize = (uint)(Signals?.Sum(s => (long)(s.BitSize <= 1 ? 1 : s.BitSize / 8)) ?? 0L);

            // With no signals the sum still counts as 1, and then 8 is added per sample. Example:
            // buffer 1032 with a 16-bit and a 1-bit signal gives 2 + 1 + 8 = 11 and a maximum of
            // 1000 / 11 = 90.
            if (bitSize == 0)
            {
                bitSize = 1;
            }

            bitSize += 8;

            return (m_LargeBufferSizeAvailable - 32) / bitSize;
        }

        private ICollection GetDurationUnits()
        {
            // Second is offered only when a cycle time exists.
            if (SampleEventCycleTime != 0)
            {
                return new[]
                {
                    DurationUnit.Sample,
                    DurationUnit.Second,
                };
            }

            return new[]
            {
                DurationUnit.Sample,
            };
        }
    }
}
