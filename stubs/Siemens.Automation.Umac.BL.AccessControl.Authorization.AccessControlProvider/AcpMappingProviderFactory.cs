// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider class AcpMappingProviderFactory, as the PLC languages name it:
// makes a mapping provider of the method that maps a command to its operations.
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public class AcpMappingProviderFactory
    {
        public static IAcpMappingProvider Create(Func<ICommand, IEnumerable<AcpOperationInfo>> getAcpOperationInfo) => new MappingProvider(getAcpOperationInfo);

        sealed class MappingProvider : IAcpMappingProvider
        {
            readonly Func<ICommand, IEnumerable<AcpOperationInfo>> m_GetAcpOperationInfo;

            public MappingProvider(Func<ICommand, IEnumerable<AcpOperationInfo>> getAcpOperationInfo) => m_GetAcpOperationInfo = getAcpOperationInfo;

            public IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command) => m_GetAcpOperationInfo(command);
        }
    }
}
