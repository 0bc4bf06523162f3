// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Device class DeviceUpdaterBase, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Device
{
    public class DeviceUpdaterBase : IDeviceUpdater
    {
    }
}
