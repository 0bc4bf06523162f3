// Stand-in for the host framework: Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
// interface IAcpAccessInfo, what an access check of the access control provider found: the function rights missing.
using System.Collections.Generic;

namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public interface IAcpAccessInfo
    {
        IEnumerable<string> MissingFunctionRightIds { get; }
    }
}
