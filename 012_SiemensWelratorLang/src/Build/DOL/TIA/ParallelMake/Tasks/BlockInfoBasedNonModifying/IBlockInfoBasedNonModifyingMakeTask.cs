/*
 * Contract for a task run on one block at a time: it reads an IBlockInfo, reports through the
 * compile logger and returns a MakeTaskResult, and it exposes a Priority.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedNonModifying
{
    internal interface IBlockInfoBasedNonModifyingMakeTask
    {
        TaskPriority Priority { get; }
        MakeTaskResult Execute(IBlockInfo blockInfo, ICompileLogger compileLogger);
    }
}
