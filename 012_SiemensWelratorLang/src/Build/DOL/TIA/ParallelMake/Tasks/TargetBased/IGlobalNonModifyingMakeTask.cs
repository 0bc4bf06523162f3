/*
 * Two-step task contract: Init receives only the make context, while Execute also receives the
 * read-only block container, and both return a MakeTaskResult.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal interface IGlobalNonModifyingMakeTask
    {
        TaskPriority Priority { get; }
        MakeTaskResult Init(IMakeContext context);
        MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context);
    }
}
