// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider class
// AccessControlPublicExtensions, as the PLC languages name it: what a command's access check found.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;

namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public static class AccessControlPublicExtensions
    {
        /// <summary>
        /// The function rights the user lacks for the command: those of its compare check, else those the access check of
        /// its target found; none where its arguments tell neither.
        /// </summary>
        public static IEnumerable<string> MissingFunctionRights(this ICommand command)
        {
            var arguments = command?.Arguments;
            if (arguments == null)
            {
                return Enumerable.Empty<string>();
            }
            if (arguments["CompareAccessRights"] is AcpCheckResult acpCheckResult)
            {
                return acpCheckResult.MissingFunctionRights;
            }
            var accessInfo = (arguments["AccessRights"] as AccessControlResult)?.CommandTargetAccessControlResult?.AccessInfo as IAcpAccessInfo;
            return accessInfo?.MissingFunctionRightIds ?? Enumerable.Empty<string>();
        }
    }
}
