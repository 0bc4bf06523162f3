/*
 * Reports a CPU's failsafe consistency as a bool or a FailsafeConsistencyState, each with a cached
 * variant; there are two checks before download, one of them for the standard program of an F-CPU,
 * and an ICoreObject overload is marked UsedImplicitly.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Interface.ConsistencyCheckService;

public interface IConsistencyCheckService
{
    bool GetIsConsistentCached(ICpuBase cpu);
    bool GetIsConsistent(ICpuBase cpu);
    bool IsConsistentBeforeDownload(ICpuBase cpu);
    bool IsStandardConsistentBeforeDownload(IFCpu fCpu);
    FailsafeConsistencyState GetConsistencyStateCached(ICpuBase cpu);
    [UsedImplicitly]
    FailsafeConsistencyState GetConsistencyState(ICoreObject controllerTarget);
    FailsafeConsistencyState GetConsistencyState(ICpuBase cpu);
}
