/*
 * Container for a standard trace job, extending the base container with trigger, persistent traces
 * and events, a memory calculation and a two-argument duration calculation that takes no cycle
 * time.
 */
using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard
{
    internal interface IConfigurationContainer : IBaseConfigurationContainer, IDisposable
    {
        /// <summary>
        /// Hides the base property with the narrower standard sample event type.
        /// </summary>
        IDeviceConfigurationSampleEvent DeviceConfigurationSampleEvent { get; }
        DeviceConfigurationTrigger DeviceConfigurationTrigger { get; }
        IDeviceConfigurationPersistentTraces DeviceConfigurationPersistentTraces { get; }
        IDeviceConfigurationEvents DeviceConfigurationEvents { get; }
        bool IsToEventEnabled { get; }

        void FirePropertyAdapterUpdate(string adapterName);
        uint CalculateRequiredMemory(uint numberOfMeasurements);
        TimeSpan CalculateDurationTime(long duration, long reduction);
    }
}
