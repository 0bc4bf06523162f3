/*
 * Adds the standard trace's duration fields to the common sample-event comparison. The maximum
 * duration and the full-buffer flag are always checked, and the duration with its unit only when
 * the full buffer is not used.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Compare.Standard
{
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;

    /// <summary>
    /// Standard sample event comparer
    /// </summary>
    internal sealed class StandardDeviceConfigurationSampleEventComparer : BaseDeviceConfigurationSampleEventComparer<IDeviceConfigurationSampleEvent>
    {
        protected override bool OnEquals(IDeviceConfigurationSampleEvent sampleEvent1, IDeviceConfigurationSampleEvent sampleEvent2)
        {
            // MaximumDuration goes through the static object.Equals, which accepts nulls on both
            // sides.
            bool isEqual = Equals(sampleEvent1.MaximumDuration, sampleEvent2.MaximumDuration) && sampleEvent1.UseDurationFullBuffer == sampleEvent2.UseDurationFullBuffer;

            // When the full buffer is used, the set duration is ignored. Example: two events with
            // the flag set and durations of 2 and 8 compare equal, and they hash alike because the
            // hash skips the same fields.
            if (isEqual && !sampleEvent1.UseDurationFullBuffer)
            {
                isEqual = sampleEvent1.Duration == sampleEvent2.Duration && sampleEvent1.DurationUnit == sampleEvent2.DurationUnit;
            }

            return isEqual;
        }

        protected override int OnGetHashCode(IDeviceConfigurationSampleEvent sampleEvent)
        {
            int result = sampleEvent.MaximumDuration.GetHashCode() ^ sampleEvent.UseDurationFullBuffer.GetHashCode();

            if (!sampleEvent.UseDurationFullBuffer)
            {
                result ^= sampleEvent.Duration.GetHashCode();
                result ^= sampleEvent.DurationUnit.GetHashCode();
            }

            return result;
        }
    }
}
