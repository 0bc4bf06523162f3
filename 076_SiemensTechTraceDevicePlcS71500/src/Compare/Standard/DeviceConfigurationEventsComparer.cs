/*
 * Treats two event settings as equal when they agree on whether technology object events are
 * included; that is the only field compared or hashed.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Compare.Standard
{
    using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
    using Siemens.TechTrace.Editor.Common;
    using System.Collections.Generic;

    /// <summary>
    /// Comparer for <see cref="IDeviceConfigurationEvents" />
    /// </summary>
    internal sealed class DeviceConfigurationEventsComparer : IEqualityComparer<IDeviceConfigurationEvents>
    {
        public bool Equals(IDeviceConfigurationEvents? x, IDeviceConfigurationEvents? y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            // Reached only with exactly one null, which never equals a non-null value.
            if (x is null || y is null)
            {
                return false;
            }

            return Equals(x.IncludeTechnologyObjectEvents, y.IncludeTechnologyObjectEvents);
        }

        public int GetHashCode(IDeviceConfigurationEvents obj)
        {
            ExceptionHelper.ThrowIfNull(obj, nameof(obj));

            return obj.IncludeTechnologyObjectEvents.GetHashCode();
        }
    }
}
