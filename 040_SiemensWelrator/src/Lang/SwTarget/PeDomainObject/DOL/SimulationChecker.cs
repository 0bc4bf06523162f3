/*
 * Reports a CPU name for one software target, but only when the target's configuration type name
 * contains one fixed path fragment. Its members are reached through the ISimulationChecker and
 * IDomainObject interfaces.
 */
using System;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL
{
  internal class SimulationChecker : ISimulationChecker, IDomainObject
  {
    internal SimulationChecker(DomainEntityId entityId, ISwTargetPrivate swTarget)
    {
      if (swTarget == null)
        throw new ArgumentNullException("swTarget");
      m_SwTarget = swTarget;
      m_DomainEntityId = entityId;
    }

    bool ISimulationChecker.TryGetCpuName(out string cpuName)
    {
      // On the false path the out value is an empty string, not null.
      cpuName = string.Empty;

      // string.Contains compares ordinally and is case-sensitive, so the fragment must appear
      // exactly, anywhere in the type name.
      if (m_SwTarget.ConfigObjectTypeName.Contains(@"ET200Pro\PlusCPU\CPU_1516pro"))
      {
        // The reported name is the target's invariant type name, not the configuration type name
        // that was tested.
        cpuName = m_SwTarget.InvariantTypeName;
        return true;
      }

      return false;
    }

    DomainEntityId IDomainObject.EntityId
    {
      get { return m_DomainEntityId; }
    }

    private readonly ISwTargetPrivate m_SwTarget;
    private readonly DomainEntityId m_DomainEntityId;
  }
}
