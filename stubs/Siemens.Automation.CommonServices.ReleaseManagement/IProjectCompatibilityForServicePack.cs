// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement interface IProjectCompatibilityForServicePack, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IProjectCompatibilityForServicePack
    {
    }
}
