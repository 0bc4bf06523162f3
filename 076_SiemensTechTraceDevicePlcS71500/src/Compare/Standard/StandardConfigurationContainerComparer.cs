/*
 * Compares the standard-trace part of two configurations after both are loaded into
 * ConfigurationContainer objects. OnEquals checks, in order, the technology-object event settings,
 * the sample-event settings, the trigger and the card-storage settings, each through its own
 * comparer built once per instance. Card storage counts only when the trigger mode is neither
 * OnSubConditions nor NoTrigger, and the hash follows the same rule.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Compare.Standard
{
    using Siemens.Automation.Basics;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
    using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
    using System.Collections.Generic;

    /// <summary>
    /// Standard configuration container comparer implementation
    /// </summary>
    internal class StandardConfigurationContainerComparer : BaseConfigurationContainerComparer<ConfigurationContainer>
    {
        /// <summary>
        /// All four comparers are created in the constructor and reused for every comparison, so
        /// one instance applies the same rules in Equals and GetHashCode.
        /// </summary>
        private readonly IEqualityComparer<IDeviceConfigurationSampleEvent> m_SampleEventComparer;
        private readonly DeviceConfigurationEventsComparer m_ToEventsComparer;
        private readonly DeviceConfigurationTriggerComparer m_TriggerComparer;
        private readonly DeviceConfigurationPersistentTracesComparer m_PersistenceComparer;

        public StandardConfigurationContainerComparer(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation)
            : base(workingContext, deviceInformation)
        {
            this.m_ToEventsComparer = new DeviceConfigurationEventsComparer();
            this.m_SampleEventComparer = new StandardDeviceConfigurationSampleEventComparer();
            this.m_TriggerComparer = new DeviceConfigurationTriggerComparer();
            this.m_PersistenceComparer = new DeviceConfigurationPersistentTracesComparer();
        }

        protected override ConfigurationContainer CreateConfigurationContainer(ITraceConfigurationReadOnly configuration)
        {
            // The configuration argument is unused; the base comparer reads the configuration in
            // after creation. Passing this makes this comparer the container's first argument.
            return new ConfigurationContainer(this, this.DeviceInformation, true, false, false);
        }

        protected override bool OnEquals(ConfigurationContainer configurationContainer1, ConfigurationContainer configurationContainer2)
        {
            // The trigger check must stay before ComparePersistentTraces. Once the triggers are
            // equal, both containers share a trigger mode, so that method can look at container1's
            // mode alone.
            return this.m_ToEventsComparer.Equals(configurationContainer1.DeviceConfigurationEvents, configurationContainer2.DeviceConfigurationEvents) && this.m_SampleEventComparer.Equals(configurationContainer1.DeviceConfigurationSampleEvent, configurationContainer2.DeviceConfigurationSampleEvent) && this.m_TriggerComparer.Equals(configurationContainer1.DeviceConfigurationTrigger, configurationContainer2.DeviceConfigurationTrigger) && this.ComparePersistentTraces(configurationContainer1, configurationContainer2);
        }

        protected override int OnGetHashCode(ConfigurationContainer configurationContainer)
        {
            // Card storage is hashed only when the trigger mode makes Equals compare it.
            int hash = this.m_ToEventsComparer.GetHashCode(configurationContainer.DeviceConfigurationEvents) ^ this.m_SampleEventComparer.GetHashCode(configurationContainer.DeviceConfigurationSampleEvent) ^ this.m_TriggerComparer.GetHashCode(configurationContainer.DeviceConfigurationTrigger);
            if (configurationContainer.DeviceConfigurationTrigger.TriggerMode == TriggerMode.OnSubConditions || configurationContainer.DeviceConfigurationTrigger.TriggerMode == TriggerMode.NoTrigger)
            {
                return hash;
            }

            return hash ^ this.m_PersistenceComparer.GetHashCode(configurationContainer.DeviceConfigurationPersistentTraces);
        }

        private bool ComparePersistentTraces(ConfigurationContainer configurationContainer1, ConfigurationContainer configurationContainer2)
        {
            // Example: with NoTrigger, one container saving 3 measurements to card and another
            // saving none still compare equal.
            if (configurationContainer1.DeviceConfigurationTrigger.TriggerMode == TriggerMode.OnSubConditions || configurationContainer1.DeviceConfigurationTrigger.TriggerMode == TriggerMode.NoTrigger)
            {
                return true;
            }

            return this.m_PersistenceComparer.Equals(configurationContainer1.DeviceConfigurationPersistentTraces, configurationContainer2.DeviceConfigurationPersistentTraces);
        }
    }
}
