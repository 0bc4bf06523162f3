using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.ViewModel;
using Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy;
using PropertyAdapterIds = Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy.PropertyAdapterIds;
using Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy.Enums;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.Strategy.Events;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Standard
{
    internal sealed class DeviceConfigurationLogic : BaseDeviceConfigurationLogic, ITraceDeviceConfigurationLogic, ITraceDeviceLogicEvents
    {
        private static readonly List<HostedPropertyDescriptor> s_DeviceConfigurationLogicPropertyDescriptors;
        private EventController m_EventController;
        private event EventHandler m_EventOptionChanged;

        /// <summary>
        /// Initializes static members of the <see cref="DeviceConfigurationLogic"/> class.
        /// </summary>
        static DeviceConfigurationLogic()
        {
            var resourceType = typeof(Resources);
            var containerType = typeof(DeviceConfigurationLogic);

            var recordingSettingsFields = new List<HostedPropertyDescriptor>(4)
            {
                MetaDataHelper.CreateDescriptor(resourceType, containerType, PropertyRecordingSettingsResourcePrefix, PropertyAdapterIds.RecordingSettingsPropertyAdapterId.RecordingSettingsTriggerEventMode),
                MetaDataHelper.CreateDescriptor(resourceType, containerType, PropertyRecordingSettingsResourcePrefix, PropertyAdapterIds.RecordingSettingsPropertyAdapterId.RecordingDurationUnit),
                MetaDataHelper.CreateDescriptor(resourceType, containerType, PropertyRecordingSettingsResourcePrefix, PropertyAdapterIds.RecordingSettingsPropertyAdapterId.RecordingSettingsNumberOfSamples),
                MetaDataHelper.CreateDescriptor(resourceType, containerType, PropertyRecordingSettingsResourcePrefix, PropertyAdapterIds.RecordingSettingsPropertyAdapterId.RecordingSettingsRecordingDuration)
            };

            // The base descriptors come first and the four recording-settings descriptors are
            // appended after them. The static constructor runs before any instance, so the
            // combined list is ready for the base constructor call.
            s_DeviceConfigurationLogicPropertyDescriptors = new List<HostedPropertyDescriptor>(BaseDeviceConfigurationLogic.ConfigurationLogicPropertyDescriptors);
            s_DeviceConfigurationLogicPropertyDescriptors.AddRange(recordingSettingsFields);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigurationLogic"/> class.
        /// </summary>
        /// <param name="workingContext">The coreworking context</param>
        /// <param name="deviceInformation">Information about the TraceDevice.</param>
        /// <param name="enableIdentManagerEvents">Flag indicateds whether the ident manager events should be enabled.</param>
        internal DeviceConfigurationLogic(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation, bool enableIdentManagerEvents)
            : base(s_DeviceConfigurationLogicPropertyDescriptors, workingContext, deviceInformation, enableIdentManagerEvents)
        {
        }

        /// <summary>
        /// Gets the sampling configuration model
        /// </summary>
        public IConfigurationContainer Configuration
        {
            get { return base.Configuration as IConfigurationContainer; }
        }

        /// <summary>
        /// Gets the trigger event mode.
        /// </summary>
        public TriggerEventMode RecordingSettingsTriggerEventMode
        {
            get
            {
                // TriggerMode values other than the three listed are shown as no trigger, the same
                // as NoTrigger.
                switch (Configuration.DeviceConfigurationTrigger.TriggerMode)
                {
                    case TriggerMode.NoTrigger:
                        return TriggerEventMode.None;
                    case TriggerMode.OnTag:
                        return TriggerEventMode.SignalDependand;
                    case TriggerMode.Immediately:
                        return TriggerEventMode.Immediatly;
                    default:
                        return TriggerEventMode.None;
                }
            }
        }

        /// <summary>
        /// Gets RecordingDurationUnit.
        /// </summary>
        public string RecordingDurationUnit
        {
            // fixed value seconds
            get { return "s"; }
        }

        /// <summary>
        /// Gets or sets the number of samples. 
        /// </summary>
        public uint RecordingSettingsNumberOfSamples
        {
            // The getter falls back to 0 when there is no sample event, but the setter and the
            // RecordingSettingsRecordingDuration getter dereference it directly.
            get { return Configuration.DeviceConfigurationSampleEvent?.Duration ?? 0; }
            set
            {
                Configuration.DeviceConfigurationSampleEvent.Duration = value;
                // An explicit sample count turns off the full-buffer duration mode. Without this
                // line, the full-buffer setting would stay active alongside the count the user
                // just entered.
                Configuration.DeviceConfigurationSampleEvent.UseDurationFullBuffer = false;
            }
        }

        /// <summary>
        /// Gets or sets the recording duration.
        /// </summary>
        public double RecordingSettingsRecordingDuration
        {
            get
            {
                // The recording duration is not stored. It is derived each time from the sample
                // count, so it always follows Duration.
                long durationState = Configuration.DeviceConfigurationSampleEvent.Duration;
                var time = Configuration.DeviceConfigurationSampleEvent.CalculateDurationTime(durationState);

                return time.TotalSeconds; 
            }
            set
            {
                var numberOfSamples = 0u;
                // TimeSpan.FromSeconds throws OverflowException at or beyond TimeSpan.MaxValue.
                // Such values, along with NaN, fall through and leave the sample count at 0.
                if (value < TimeSpan.MaxValue.TotalSeconds)
                {
                    var time = TimeSpan.FromSeconds(value);

                    // Zero and negative durations also give a sample count of 0, so
                    // CalculateDurationTimeFromTimeSpan only ever sees a positive span.
                    if (time.Ticks > 0)
                    {
                        // Converts the time span into a sample count from the sample event's cycle
                        // time and reduction, then truncates it to uint. Setting the count goes
                        // through RecordingSettingsNumberOfSamples, so the full-buffer flag is
                        // cleared here too.
                        numberOfSamples = (uint)Configuration.DeviceConfigurationSampleEvent.CalculateDurationTimeFromTimeSpan(time, Configuration.DeviceConfigurationSampleEvent.SampleEventCycleTime, Configuration.DeviceConfigurationSampleEvent.Reduction);
                    }
                }

                RecordingSettingsNumberOfSamples = numberOfSamples;
            }
        }

        /// <inheritdoc/>
        bool ITraceDeviceLogicEvents.IsEventsEnabled => Configuration.IsToEventEnabled;

        /// <summary>
        /// Reads the configuration into the properties and adds the configuration logic to the property registry.
        /// </summary>
        /// <param name="configuration">The configuration containing all data.</param>
        /// <param name="readOnly">Specifies a read-only mode.</param>
        void ITraceDeviceConfigurationLogic.ReadConfiguration(ITraceConfiguration configuration, bool readOnly)
        {
            this.UpdateIdentsReadConfiguration(configuration, readOnly);
        }

        /// <inheritdoc/>
        event EventHandler ITraceDeviceLogicEvents.EventOptionChanged
        {
            add { this.m_EventOptionChanged += value; }
            remove { this.m_EventOptionChanged -= value; }
        }

        /// <summary>
        /// Gets the PLC configuration persistence object referenced from the specified configuration base.
        /// </summary>
        /// <param name="configuration">The configuration containing all data.</param>
        /// <returns>The configuration persistence object.</returns>
        protected override ICoreObject GetPlcConfigurationPersistence(ITraceConfigurationReadOnly configuration)
        {
            ExceptionHelper.ThrowIfNull(configuration, "configuration");

            // Resolves the persistence object through the TraceDeviceConfigurationAggregation
            // relation of the trace core object.
            return configuration.TraceCoreObject.GetLinkedObject(Model.V14.TracePlcConfigurationData.InRelations.TraceDeviceConfigurationAggregation);
        }

        /// <inheritdoc/>
        protected override void OnDispose()
        {
           // Null-conditional because m_EventController is only created in GetObjectTable, which
           // may never have run before disposal.
           this.m_EventController?.Dispose();

           base.OnDispose();
        }

        /// <summary>
        /// Gets a service object of the specified type.
        /// </summary>
        /// <param name="propertyAdapter">Change propertyAdapter for this event</param>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>A service object of type object.
        ///          -or- null if there is no service object of type serviceType.
        ///          </returns>
        protected override object GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType)
        {
            // Only the number-of-samples property gets this validator. Every other adapter and
            // service type is served by the base class.
            if (serviceType == typeof(IPropertyValidateValue) && propertyAdapter.PropertyName == PropertyAdapterIds.RecordingSettingsPropertyAdapterId.RecordingSettingsNumberOfSamples)
            {
                //return a validator which has access to DeviceConfigurationSampleEvent/durationMaximum
                return new SimpleValidator<uint>(delegate (uint inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
                {
                    string errorMessage;
                    // The accepted range is 2 to the sample event's DurationMaximum. Both bounds
                    // are cast to int, so a count above int.MaxValue becomes negative and is
                    // reported as too small. DurationMaximum is read on every validation, so the
                    // upper bound follows the current sample event.
                    errorInfo.ErrorState = RangeValidator.ValidateRange((int)inputValue
                       ,                                 2
                       ,                                "DurationValueToSmall"
                       ,                                  (int)Configuration.DeviceConfigurationSampleEvent.DurationMaximum
                       ,                                "DurationValueToBig"
                       ,                                  out errorMessage);
                    errorInfo.ErrorDescription = errorMessage;
                    // Always returns true. The result of the range check is carried only in
                    // errorInfo's ErrorState and ErrorDescription.
                    return true;
                });
            }
            return base.GetAdapterService(propertyAdapter, serviceType);
        }

        /// <inheritdoc/>
        protected override void OnAdaptIdent(IIdent ident, int changedIdentXRefLocationUid)
        {
            base.OnAdaptIdent(ident, changedIdentXRefLocationUid);

            ((IIdentAccess)Configuration.DeviceConfigurationTrigger).AdaptIdentIfRequired(ident, changedIdentXRefLocationUid);
        }

        /// <summary>
        /// Creates the configuration container.
        /// </summary>
        /// <returns>The configuration container instance.</returns>
        protected override IBaseConfigurationContainer CreateConfigurationContainer()
        {
            var isReadOnly = BusinessLogicHelper.IsCoreContexReadOnly(WorkingContext);

            // GetClientDataLength is passed as a method group, so the container calls back into
            // this logic instead of receiving a fixed value.
            return new S71500.Configuration.Standard.ConfigurationContainer(this, TraceDeviceInformation, isReadOnly, true, true, GetClientDataLength);
        }

        /// <summary>
        /// Gets a service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>A service object of type object.
        ///          -or- null if there is no service object of type serviceType.
        ///          </returns>
        protected override object GetService(Type serviceType)
        {
            // Hands out the typed configuration container directly. All other service types are
            // resolved by the base class.
            if (serviceType == typeof(IConfigurationContainer))
            {
                return Configuration;
            }

            return base.GetService(serviceType);
        }

        /// <inheritdoc/>
        protected override void OnAttachPropertyAdapters()
        {
            var dataBindingSource = Configuration as IPropertyContainer;
            // If the configuration is not an IPropertyContainer, no change events are attached,
            // and the views do not update when the trigger, duration or event options change.
            if (dataBindingSource != null)
            {
                PropertyHelper.AttachPropertyChangedEvent(this.PropertyAdapters, dataBindingSource, "TriggerMode", this.OnTriggerEventModeChanged);
                // These names are the configuration's property names, not adapter ids. A
                // "Duration" change refreshes both the sample count and the recording duration.
                PropertyHelper.AttachPropertyChangedEvent(this.PropertyAdapters, dataBindingSource, "Duration", this.OnNumberOfSamplesChanged);
                PropertyHelper.AttachPropertyChangedEvent(this.PropertyAdapters, dataBindingSource, "IncludeTechnologyObjectEvents", this.OnIncludeTechnologyObjectEventsChanged);
            }
        }

        /// <inheritdoc/>
        protected override IReadOnlyDictionary<string, object> GetObjectTable()
        {
            // The event controller is kept in a field so OnDispose can dispose it. The other
            // controllers are held only by the returned table.
            m_EventController = new EventController(this);
            return new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(new Dictionary<string, object>(4)
            {
                { "EventHandling", m_EventController },
                { "SignalsGridHandling", new SignalsController(this) },
                { "TriggerHandling", new TriggerController(this) },
                { "PersistentTracesHandling", new PersistentTracesController(this) },
            });
        }

        /// <summary>
        /// Called on trigger event mode changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        private void OnTriggerEventModeChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            this.OnHostedPropertyChanged(PropertyAdapterIds.RecordingSettingsPropertyAdapterId.RecordingSettingsTriggerEventMode, true, false);
        }

        /// <summary>
        /// Called when the number of samples changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        private void OnNumberOfSamplesChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Duration backs both the sample count and the derived recording duration, so both
            // hosted properties must be refreshed. Otherwise the duration field would show a stale
            // value.
            this.OnHostedPropertyChanged(PropertyAdapterIds.RecordingSettingsPropertyAdapterId.RecordingSettingsNumberOfSamples, true, false);
            this.OnHostedPropertyChanged(PropertyAdapterIds.RecordingSettingsPropertyAdapterId.RecordingSettingsRecordingDuration, true, false);
        }

        /// <summary>
        /// Called when the property which indicates if technology object events shall be included has changed.
        /// </summary>
        private void OnIncludeTechnologyObjectEventsChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Raised whenever the IncludeTechnologyObjectEvents option changes, so that
            // subscribers to EventOptionChanged can refresh.
            BusinessLogicHelper.FireEventSafe(this, this.m_EventOptionChanged, EventArgs.Empty);
        }
    }
}
