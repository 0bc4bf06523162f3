/*
 * Contract for the sample event of a device configuration. It derives from IIdentAccess and
 * IXmlSerializable, so the sampling clock is an ident-backed tag that serializes itself, and it
 * adds reduction, cycle time, duration conversion, version and validation.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;
using System.Xml.Serialization;
using Version = System.Version;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    internal interface IBaseDeviceConfigurationSampleEvent : IIdentAccess, IXmlSerializable
    {
        bool ReadOnly { get; set; }

        int Reduction { get; set; }

        string ReductionDescription { get; }

        ReductionUnit ReductionUnit { get; set; }

        string SampleEvent { get; set; }

        string SampleEventAddress { get; set; }

        ulong SampleEventCycleTime { get; }
        long CalculateDurationTimeFromTimeSpan(TimeSpan timeSpan, ulong cycleTime, long reduction);
        TimeSpan CalculateDurationTime(long duration);
        Version GetVersion(bool getHighestVersion);

        /// <summary>
        /// Named like the HasDirtyCycleTime argument of the AdaptIdents command.
        /// </summary>
        bool HasDirtyCycleTime();

        bool UpdateCycleTime();

        ulong GetEditorCycleTime();

        ErrorState ValidateSampleEvent(out string errorDescription);
    }
}
