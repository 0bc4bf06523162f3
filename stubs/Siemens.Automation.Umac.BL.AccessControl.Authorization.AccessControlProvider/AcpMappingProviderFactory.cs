// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider class AcpMappingProviderFactory, as the PLC languages name it:
// a mapping provider that hands each command on to the given function.
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public class AcpMappingProviderFactory
    {
        public static IAcpMappingProvider Create(Func<ICommand, IEnumerable<AcpOperationInfo>> getAcpOperationInfo)
        {
            return new FunctionMappingProvider(getAcpOperationInfo);
        }

        private sealed class FunctionMappingProvider : IAcpMappingProvider
        {
            private readonly Func<ICommand, IEnumerable<AcpOperationInfo>> m_GetAcpOperationInfo;

            public FunctionMappingProvider(Func<ICommand, IEnumerable<AcpOperationInfo>> getAcpOperationInfo)
            {
                m_GetAcpOperationInfo = getAcpOperationInfo ?? throw new ArgumentNullException(nameof(getAcpOperationInfo));
            }

            public IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command) => m_GetAcpOperationInfo(command);
        }
    }
}
