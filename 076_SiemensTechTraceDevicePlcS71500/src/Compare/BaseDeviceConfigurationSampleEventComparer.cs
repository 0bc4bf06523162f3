/*
 * Compares the sample-event settings common to device configurations: the sample event, its
 * address, cycle time, reduction and reduction unit. Any extra fields are handed to subclass
 * hooks. Equals and GetHashCode cover the same five fields, and the hooks must likewise agree so
 * that equal events hash alike.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Compare
{
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;
    using Siemens.TechTrace.Editor.Common;
    using System.Collections.Generic;

    /// <summary>
    /// Base comparer for <see cref="IBaseDeviceConfigurationSampleEvent" />
    /// </summary>
    /// <typeparam name="TSampleEvent">Comparable type</typeparam>
    internal abstract class BaseDeviceConfigurationSampleEventComparer<TSampleEvent> : IEqualityComparer<TSampleEvent>
        where TSampleEvent : IBaseDeviceConfigurationSampleEvent
    {
        public bool Equals(TSampleEvent sampleEvent1, TSampleEvent sampleEvent2)
        {
            if (ReferenceEquals(sampleEvent1, sampleEvent2))
            {
                return true;
            }

            // Only one side can be null here, since two nulls were caught by ReferenceEquals.
            if (sampleEvent1 is null || sampleEvent2 is null)
            {
                return false;
            }

            // The event and the address go through the static object.Equals, which tolerates
            // nulls; the other three fields use ==.
            return Equals(sampleEvent1.SampleEvent, sampleEvent2.SampleEvent) && Equals(sampleEvent1.SampleEventAddress, sampleEvent2.SampleEventAddress) && sampleEvent1.SampleEventCycleTime == sampleEvent2.SampleEventCycleTime && sampleEvent1.Reduction == sampleEvent2.Reduction && sampleEvent1.ReductionUnit == sampleEvent2.ReductionUnit && this.OnEquals(sampleEvent1, sampleEvent2);
        }

        public int GetHashCode(TSampleEvent sampleEvent)
        {
            ExceptionHelper.ThrowIfNull(sampleEvent, nameof(sampleEvent));

            // XOR of the five field hashes and the hook's hash; the order of the fields does not
            // affect the result.
            return sampleEvent.SampleEvent.GetHashCode() ^ sampleEvent.SampleEventAddress.GetHashCode() ^ sampleEvent.SampleEventCycleTime.GetHashCode() ^ sampleEvent.Reduction.GetHashCode() ^ sampleEvent.ReductionUnit.GetHashCode() ^ this.OnGetHashCode(sampleEvent);
        }

        protected virtual bool OnEquals(TSampleEvent sampleEvent1, TSampleEvent sampleEvent2)
        {
            return true;
        }

        protected virtual int OnGetHashCode(TSampleEvent sampleEvent)
        {
            return 0;
        }
    }
}
