/*
 * Checks one block's calls to library types and turns a failed check into a failed block id.
 * Execute fetches the parallel make library type support from the working context of the block's
 * controller target, and CheckBlockLibraryDependencies asks it for a dependency check result. Any
 * result type other than Undefined counts as a failure: LogDependencyCheckResult writes one
 * message for each known flag that is set, and Execute returns a result listing the block id as
 * failed. In both outcomes Success stays true and AbortMake false, so the make goes on and the
 * failure travels only through the failed id list.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.DependencyScan;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedEnvironmentModifying
{
    class VerifyBlockInfoEnvironmentTask : IBlockInfoBasedEnvironmentModifyingTask
    {
        public TaskPriority Priority { get; }

        public VerifyBlockInfoEnvironmentTask(TaskPriority priority)
        {
            Priority = priority;
        }

        public EnvironmentModifyingMakeTaskResult Execute(IBlockInfo blockInfos, ICompileLogger compileLogger)
        {
            // The service is resolved again on every call; a null block, IECPL object, target or
            // context ends here in an exception rather than in a result.
            IParallelMakeLibraryTypeSupport parallelMakeLibraryTypeSupport =
                blockInfos.IECPLObject.ControllerTarget.GetWorkingContext().DlcResolver.Get<IParallelMakeLibraryTypeSupport>();

            if (!CheckBlockLibraryDependencies(blockInfos, parallelMakeLibraryTypeSupport, compileLogger))
            {
                var failedBlockIds = new List<BlockInfoId>
                {
                    blockInfos.Id
                };

                // No blocks are added, and exactly one id, the checked block's, is reported as
                // failed; the parameterless result below carries neither list.
                return new EnvironmentModifyingMakeTaskResult(new List<IBlockInfo>(), failedBlockIds)
                {
                    Success = true,
                    AbortMake = false
                };
            }

            return new EnvironmentModifyingMakeTaskResult
            {
                Success = true,
                AbortMake = false
            };
        }

        bool CheckBlockLibraryDependencies(IBlockInfo blockInfo,
            IParallelMakeLibraryTypeSupport parallelMakeLibraryTypeSupport, ICompileLogger compileLogger)
        {
            DependencyCheckResult dependencyCheckResult =
                parallelMakeLibraryTypeSupport.CheckLibraryTypeForUserBlockCalls(blockInfo.IECPLObject);

            // Undefined means no problem was found; any other value fails the block, even one
            // whose flags produce no message below.
            if (dependencyCheckResult.DependencyCheckType != DependencyCheckType.Undefined)
            {
                LogDependencyCheckResult(dependencyCheckResult, blockInfo, compileLogger);
                return false;
            }

            return true;
        }

        void LogDependencyCheckResult(DependencyCheckResult dependencyCheckResult, IBlockInfo blockInfo,
            ICompileLogger compileLogger)
        {
            // The flags are tested one by one, so a result holding both InstanceMismatch and
            // PlatformDisabled logs both messages; a null logger suppresses the messages but not
            // the failure.
            if ((dependencyCheckResult.DependencyCheckType & DependencyCheckType.InstanceMismatch) == DependencyCheckType.InstanceMismatch
                && compileLogger != null)
            {
                compileLogger.LogMessage(
                    "FeedbackBlocklogic",
                    "BL_COMPILE_INSTANCE_CALLS_NOTINSTANCE",
                    new object[]
                    {
                        blockInfo.Name,
                        string.Join(",", dependencyCheckResult.AggregatedBlockNames)
                    });
            }

            if ((dependencyCheckResult.DependencyCheckType & DependencyCheckType.PlatformDisabled) == DependencyCheckType.PlatformDisabled
                && compileLogger != null)
            {
                compileLogger.LogMessage(
                    "FeedbackBlocklogic",
                    "BL_COMPILE_INSTANCE_CALLS_WRONGDEPENDENCY",
                    new object[]
                    {
                        blockInfo.Name
                    });
            }
        }
    }
}
