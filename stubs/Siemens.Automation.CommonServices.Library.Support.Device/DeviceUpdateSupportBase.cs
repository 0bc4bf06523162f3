// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Device abstract class DeviceUpdateSupportBase: the update support of one device, which creates the device updaters.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.CommonServices.Library.Support.Device
{
    public abstract class DeviceUpdateSupportBase : IDeviceUpdateSupport
    {
        protected DeviceUpdateSupportBase(IBrowsable device)
        {
            Device = device;
        }

        protected IBrowsable Device { get; }

        /// <summary>A new device updater for the device.</summary>
        public IDeviceUpdater CreateDeviceUpdater()
        {
            return PerformCreateDeviceUpdater();
        }

        protected abstract IDeviceUpdater PerformCreateDeviceUpdater();
    }
}
