/*
 * Compares card-storage settings for persistent traces. The measurement count and the recording
 * action matter only while saving to card is enabled, in both Equals and GetHashCode.
 */
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Editor.Common;
using System.Collections.Generic;

namespace Siemens.TechTrace.Device.Plc.S71500.Compare.Standard;

/// <summary>
/// Comparer for <see cref="IDeviceConfigurationPersistentTraces" />
/// </summary>
internal sealed class DeviceConfigurationPersistentTracesComparer : IEqualityComparer<IDeviceConfigurationPersistentTraces>
{
    public bool Equals(IDeviceConfigurationPersistentTraces x, IDeviceConfigurationPersistentTraces y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        // Differing enable flags end the check at once. A null on either side also gives false,
        // since two nulls were handled above.
        if (x is null || y is null || x.EnableSaveToCard != y.EnableSaveToCard)
        {
            return false;
        }

        // Example: both disabled, with 5 and 10 measurements, compare equal.
        if (x.EnableSaveToCard)
        {
            if (x.NumberOfMeasurements != y.NumberOfMeasurements || x.RecordingAction != y.RecordingAction)
            {
                return false;
            }
        }

        return true;
    }

    public int GetHashCode(IDeviceConfigurationPersistentTraces instance)
    {
        ExceptionHelper.ThrowIfNull(instance, nameof(instance));

        int hashCode = instance.EnableSaveToCard.GetHashCode();
        // The same condition as in Equals, so in the example above both disabled settings hash
        // only the flag and get the same value.
        if (instance.EnableSaveToCard)
        {
            hashCode ^= instance.NumberOfMeasurements.GetHashCode() ^ instance.RecordingAction.GetHashCode();
        }

        return hashCode;
    }
}
