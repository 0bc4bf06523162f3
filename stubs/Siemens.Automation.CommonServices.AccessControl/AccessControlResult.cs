// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl class AccessControlResult, as the PLC languages name it:
// the result of an access check, with the answer of the command target's provider.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AccessControlResult
    {
        public AccessControlProviderResult CommandTargetAccessControlResult { get; set; }
    }
}
