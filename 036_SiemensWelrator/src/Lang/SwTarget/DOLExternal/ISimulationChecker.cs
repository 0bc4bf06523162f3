/*
 * Domain object that tries to return a CPU name and reports success.
 */
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.SwTarget.DOLExternal
{
    public interface ISimulationChecker : IDomainObject
    {
        bool TryGetCpuName(out string cpuName);
    }
}
