// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Device interface IDeviceUpdater, as the PLC languages name it: updates the library types used on a device.
namespace Siemens.Automation.CommonServices.Library.Support.Device
{
    public interface IDeviceUpdater
    {
    }
}
