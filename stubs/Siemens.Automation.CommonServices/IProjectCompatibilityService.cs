// Stands in for the host framework's Siemens.Automation.CommonServices.IProjectCompatibilityService.
namespace Siemens.Automation.CommonServices
{
    public interface IProjectCompatibilityService
    {
        System.Version ProjectVersion { get; }
    }
}
