/*
 * One environment-modifying make task that works on a single block info. It carries a TaskPriority
 * and returns an EnvironmentModifyingMakeTaskResult from Execute, which also receives a compile
 * logger.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedEnvironmentModifying
{
    internal interface IBlockInfoBasedEnvironmentModifyingTask
    {
        TaskPriority Priority { get; }

        EnvironmentModifyingMakeTaskResult Execute(
            IBlockInfo blockInfos,
            ICompileLogger compileLogger);
    }
}
