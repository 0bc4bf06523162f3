// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AccessControlCheckFailedDueToMissingRightException.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AccessControlCheckFailedDueToMissingRightException : System.Exception
    {
    }
}
