using Siemens.TechTrace.Editor.Interfaces.Presentation;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// The units the settings offer, as the time unit the conversions between samples and time take:
    /// samples and cycles are counted as cycles, the rest in seconds.
    /// </summary>
    internal static class TimeUnitExtensions
    {
        internal static TimeUnit ToTimeUnit(this ReductionUnit unit)
        {
            return unit == ReductionUnit.Second ? TimeUnit.Second : TimeUnit.Cycle;
        }

        internal static TimeUnit ToTimeUnit(this DurationUnit unit)
        {
            return unit == DurationUnit.Second ? TimeUnit.Second : TimeUnit.Cycle;
        }

        internal static TimeUnit ToTimeUnit(this PreTriggerUnit unit)
        {
            return unit == PreTriggerUnit.Second ? TimeUnit.Second : TimeUnit.Cycle;
        }
    }
}
