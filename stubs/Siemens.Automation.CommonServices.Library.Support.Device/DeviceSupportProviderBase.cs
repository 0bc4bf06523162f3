// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Device class DeviceSupportProviderBase, as the PLC languages name it:
// finds the support for updating and instantiating library types on a device; the derived provider decides which devices it supports.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.CommonServices.Library.Support.Device
{
    public abstract class DeviceSupportProviderBase
    {
        protected abstract bool PerformTryGetDeviceUpdateSupport(IBrowsable device, out IDeviceUpdateSupport deviceUpdateSupport);

        protected abstract bool PerformTryGetDeviceInstantiateSupport(IBrowsable device, out IDeviceInstantiateSupport deviceInstantiateSupport);
    }
}
