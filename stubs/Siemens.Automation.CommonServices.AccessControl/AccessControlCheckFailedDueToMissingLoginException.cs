// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AccessControlCheckFailedDueToMissingLoginException.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AccessControlCheckFailedDueToMissingLoginException : System.Exception
    {
    }
}
