// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement interface IPackageContainer, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IPackageContainer
    {
        string Name { get; }
    }
}
