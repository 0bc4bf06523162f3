/*
 * Contract for a task that runs on the whole read-only block container together with the make
 * context, exposes a Priority and returns an EnvironmentModifyingMakeTaskResult.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying
{
    internal interface IGlobalEnvironmentModifyingTask
    {
        TaskPriority Priority { get; }
        EnvironmentModifyingMakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context);
    }
}
