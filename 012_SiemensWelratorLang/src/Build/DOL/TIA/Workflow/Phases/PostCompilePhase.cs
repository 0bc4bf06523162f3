/*
 * Runs the steps that follow compilation over a block container, in three stages. First come the
 * environment-modifying tasks, each watched by its own change detector. Then the non-modifying
 * tasks run together under a single detector configured for make level and interface. Last, and
 * only when a feature toggle is on, it warns about blocks that still carry make levels. Task
 * successes are combined with AND, and any AbortMake ends the run with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases;

internal class PostCompilePhase : IPostCompilePhase
{
    private readonly IMakeContext m_MakeContext;

    private readonly IBlockChangedDetectorFactory m_BlockChangedDetectorFactory;

    private readonly IGlobalEnvironmentModifyingTask[] m_EnvironmentModifyingTasks;

    private readonly IGlobalNonModifyingMakeTask[] m_TargetBasedMakeTasks;

    /// <summary>
    /// ToArray takes a snapshot of each sequence, so later changes to the caller's collections do
    /// not affect a run.
    /// </summary>
    public PostCompilePhase(IMakeContext ctx, IBlockChangedDetectorFactory blockChangedDetectorFactory, IEnumerable<IGlobalEnvironmentModifyingTask> environmentModifyingTasks, IEnumerable<IGlobalNonModifyingMakeTask> targetBasedMakeTask)
    {
        m_MakeContext = ctx ?? throw new ArgumentNullException("ctx");
        m_BlockChangedDetectorFactory = blockChangedDetectorFactory ?? throw new ArgumentNullException("blockChangedDetectorFactory");
        m_EnvironmentModifyingTasks = environmentModifyingTasks?.ToArray() ?? throw new ArgumentNullException("environmentModifyingTasks");
        m_TargetBasedMakeTasks = targetBasedMakeTask?.ToArray() ?? throw new ArgumentNullException("targetBasedMakeTask");
    }

    /// <summary>
    /// Returns true only if every Init and Execute that ran reported success. An abort returns
    /// false at once, skipping the remaining tasks and the make-level check.
    /// </summary>
    public bool Execute(IBlockContainer blockContainer, IProgress progress)
    {
        if (progress == null)
        {
            throw new ArgumentNullException("progress");
        }

        bool result = true;
        // Disposing the progress phase scope on every exit path also covers early returns and
        // thrown exceptions.
        using (progress.NextPhase("PostCompile checks", 0))
        {
            IGlobalEnvironmentModifyingTask[] environmentModifyingTasks = m_EnvironmentModifyingTasks;
            foreach (IGlobalEnvironmentModifyingTask globalEnvironmentModifyingTask in environmentModifyingTasks)
            {
                // A fresh detector per task means created and deleted blocks are attributed to
                // that task alone.
                using (IBlockChangedDetector blockChangedDetector = m_BlockChangedDetectorFactory.Monitor())
                {
                    EnvironmentModifyingMakeTaskResult environmentModifyingMakeTaskResult = globalEnvironmentModifyingTask.Execute(blockContainer, m_MakeContext);
                    result &= environmentModifyingMakeTaskResult.Success;
                    // The abort check comes before the change checks, so blocks deleted by an
                    // aborting task are not removed from the container.
                    if (environmentModifyingMakeTaskResult.AbortMake)
                    {
                        return false;
                    }

                    // Creating a block at this stage throws InvalidOperationException and ends the
                    // whole phase.
                    if (blockChangedDetector.CreatedBlocks.Any())
                    {
                        throw new InvalidOperationException("Newly created objects during post compile phase are not allowed");
                    }

                    // Removing deleted blocks keeps later tasks and the final make-level check
                    // from seeing blocks that no longer exist.
                    blockChangedDetector.DeletedBlocks.ForEach(blockContainer.RemoveBlock);
                }
            }

            // This one detector spans all non-modifying tasks rather than one per task.
            using (m_BlockChangedDetectorFactory.MonitorAndThrow(DetectorConfig.MakeLevelAndInterface, "PostCompile"))
            {
                IGlobalNonModifyingMakeTask[] targetBasedMakeTasks = m_TargetBasedMakeTasks;
                foreach (IGlobalNonModifyingMakeTask globalNonModifyingMakeTask in targetBasedMakeTasks)
                {
                    MakeTaskResult makeTaskResult = globalNonModifyingMakeTask.Init(m_MakeContext);
                    result &= makeTaskResult.Success;
                    if (makeTaskResult.AbortMake)
                    {
                        return false;
                    }

                    // A failed Init skips only that task's Execute; result is already false and
                    // the loop moves on to the next task.
                    if (!makeTaskResult.Success)
                    {
                        continue;
                    }

                    makeTaskResult = globalNonModifyingMakeTask.Execute(blockContainer, m_MakeContext);
                    result &= makeTaskResult.Success;
                    if (makeTaskResult.AbortMake)
                    {
                        return false;
                    }
                }
            }

            // The check only logs and never changes the returned result.
            if (FeatureBuildParallelCompile.CheckMakeLevelReset.IsEnabled())
            {
                LogWarningForBlocksWithMakeLevelDifferentToNone(blockContainer.GetBlocksRelevantForMake(), m_MakeContext.Logger);
            }

            return result;
        }
    }

    private void LogWarningForBlocksWithMakeLevelDifferentToNone(IEnumerable<IBlockInfo> blocksRelevantForMake, IParallelMakeLogger logger)
    {
        foreach (IBlockInfo item in blocksRelevantForMake)
        {
            ChangeState currentChangeState = item.IECPLObject.CurrentChangeState;
            MakeLevel makeLevel = MakeUtilities.GetMakeLevel(((IBusinessLogicObject)item.IECPLObject).CoreObject);
            // For example, a block in ChangedAndCompiled with a non-zero make level is reported,
            // while a block in any other change state is never reported, whatever its make level.
            if (currentChangeState == ChangeState.ChangedAndCompiled && makeLevel != 0)
            {
                logger.LogDirect(MessageClass.Warning, 0, 0, $"{item.IECPLObject.Name} still has the following MakeLevels: {makeLevel}.", logger.GetOrCreateGeneralWarningsMessageCell());
            }
        }
    }
}
