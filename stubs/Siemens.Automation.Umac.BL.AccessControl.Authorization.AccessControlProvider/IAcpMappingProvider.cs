// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.IAcpMappingProvider:
// what maps a command to the access-control operations it needs.
using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public interface IAcpMappingProvider
    {
        /// <summary>The operations the command needs; null when the provider doesn't map it.</summary>
        IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command);
    }
}
