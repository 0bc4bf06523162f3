// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Device class DeviceSupportProviderBase, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Device
{
    public class DeviceSupportProviderBase
    {
    }
}
