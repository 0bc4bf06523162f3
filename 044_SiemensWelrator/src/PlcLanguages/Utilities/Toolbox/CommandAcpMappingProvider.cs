/*
 * Answers access-control mapping requests for a command by handing them to the IAcpMappingProvider
 * of the command's target. The target comes from the function passed to the constructor. Providers
 * are found with DlcExtensions.GetService, which accepts an object that implements the interface
 * directly or offers it through IServiceProvider. The result is never null: when there is no
 * provider or no answer, it is an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using AccessControlProvider = Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    internal class CommandAcpMappingProvider : AccessControlProvider.IAcpMappingProvider
    {
        private readonly Func<ICommand, ICommandTarget> m_GetTargetFunc;

        internal CommandAcpMappingProvider(Func<ICommand, ICommandTarget> getTargetFunc)
        {
            m_GetTargetFunc = getTargetFunc ?? throw new ArgumentNullException(nameof(getTargetFunc));
        }

        public IEnumerable<AccessControlProvider.AcpOperationInfo> GetAcpOperationInfo(ICommand command)
        {
            var target = m_GetTargetFunc(command);
            IEnumerable<AccessControlProvider.AcpOperationInfo> acpOperationInfos = null;
            if (target is CommandTargetList commandTargetList)
            {
                foreach (var scanTarget in commandTargetList.Targets)
                {
                    // An empty but non-null sequence also ends the search, so later targets are
                    // not asked.
                    acpOperationInfos = DlcExtensions.GetService<AccessControlProvider.IAcpMappingProvider>(scanTarget)?.GetAcpOperationInfo(command);
                    if (acpOperationInfos != null)
                    {
                        break;          // first handler wins
                    }
                }
            }
            else
            {
                // A null target resolves to no provider and falls through to the empty result.
                acpOperationInfos = DlcExtensions.GetService<AccessControlProvider.IAcpMappingProvider>(target)?.GetAcpOperationInfo(command);
            }

            return acpOperationInfos ?? Enumerable.Empty<AccessControlProvider.AcpOperationInfo>();
        }
    }
}
