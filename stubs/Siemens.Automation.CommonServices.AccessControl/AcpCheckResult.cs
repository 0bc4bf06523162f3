// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AcpCheckResult.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AcpCheckResult
    {
        public AccessRight AccessRight { get; set; }
    }
}
