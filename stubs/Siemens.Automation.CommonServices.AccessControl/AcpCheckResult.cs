// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AcpCheckResult.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AcpCheckResult
    {
        public AccessRight AccessRight { get; set; }

        /// <summary>
        /// The function rights the user misses for the checked operation.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> MissingFunctionRights { get; set; } = new string[0];
    }
}
