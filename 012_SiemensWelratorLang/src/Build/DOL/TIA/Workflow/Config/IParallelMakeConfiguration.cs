/*
 * Bundles the settings for a parallel make. It holds a compile filter, read-only task collections
 * split into pre-compile and post-compile groups, and a FinalizeCompile switch. The pre-compile
 * group has four kinds of task, while the post-compile group has only the two global kinds.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedEnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedNonModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Config
{
    internal interface IParallelMakeConfiguration
    {
        ICompileFilter CompileFilter { get; }

        /// <summary>
        /// Block-info-based and global tasks are kept in separate collections because their Execute
        /// methods take different inputs: one IBlockInfo for a block-info-based task, and the whole
        /// read-only container for a global task.
        /// </summary>
        IReadOnlyCollection<IBlockInfoBasedEnvironmentModifyingTask> PreCompileBlockInfoBasedEnvironmentModifyingTasks { get; }
        IReadOnlyCollection<IBlockInfoBasedNonModifyingMakeTask> PreCompileBlockInfoBasedNonModifyingMakeTasks { get; }
        IReadOnlyCollection<IGlobalEnvironmentModifyingTask> PreCompileGlobalEnvironmentModifyingTasks { get; }
        IReadOnlyCollection<IGlobalNonModifyingMakeTask> PreCompileGlobalNonModifyingMakeTasks { get; }

        IReadOnlyCollection<IGlobalEnvironmentModifyingTask> PostCompileGlobalEnvironmentModifyingTasks { get; }
        IReadOnlyCollection<IGlobalNonModifyingMakeTask> PostCompileGlobalNonModifyingMakeTasks { get; }

        bool FinalizeCompile { get; }
    }
}
