// Stands in for the host framework's Siemens.Automation.DomainModel.HWObjectData class DeviceItems, as the PLC languages name it.
namespace Siemens.Automation.DomainModel.HWObjectData
{
    public class DeviceItems
    {
    }
}
