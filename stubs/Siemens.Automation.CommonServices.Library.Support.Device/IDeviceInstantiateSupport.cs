// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Device interface IDeviceInstantiateSupport, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Device
{
    public interface IDeviceInstantiateSupport
    {
    }
}
