// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.IReleaseManagementService.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IReleaseManagementService
    {
        void UpdateProductVersions(System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> coreObjects);

        /// <summary>The version of the product the open project is kept compatible with.</summary>
        System.Version ProjectCompatibilityVersion { get; }
    }
}
