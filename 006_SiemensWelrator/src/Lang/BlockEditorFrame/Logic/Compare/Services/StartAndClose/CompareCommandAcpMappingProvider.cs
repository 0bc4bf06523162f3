/*
 * Answers which access-control operations a compare command needs by resolving the command's
 * target through the supplied delegate, asking that target for its own IAcpMappingProvider service
 * and forwarding the command to it. CompareCommandDispatcher passes its GetCommandTarget here, so
 * access lookups follow the same routing as command execution.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockEditorFrame.Logic.Compare.Services.StartAndClose
{
  internal class CompareCommandAcpMappingProvider : IAcpMappingProvider
  {
    private readonly Func<ICommand, ICommandTarget> m_GetTargetFunc;

    internal CompareCommandAcpMappingProvider(Func<ICommand, ICommandTarget> getTargetFunc)
    {
      m_GetTargetFunc = getTargetFunc ?? throw new ArgumentNullException(nameof(getTargetFunc));
    }

    public IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
    {
      var target = m_GetTargetFunc(command);
      IEnumerable<AcpOperationInfo> acpOperationInfos = null;

      // For a target list, the first member whose provider returns a non-null result wins, and
      // later members are not asked.
      if (target is CommandTargetList commandTargetList)
      {
        foreach (var responsibleTarget in commandTargetList.Targets)
        {
          acpOperationInfos = responsibleTarget.GetService<IAcpMappingProvider>()?.GetAcpOperationInfo(command);
          if (acpOperationInfos != null)
            break;
        }
      }
      else
      {
        acpOperationInfos = target.GetService<IAcpMappingProvider>()?.GetAcpOperationInfo(command);
      }

      // The result is never null: a missing provider, or providers that all return null, yield an
      // empty array.
      return acpOperationInfos ?? new AcpOperationInfo[0];
    }
  }
}
