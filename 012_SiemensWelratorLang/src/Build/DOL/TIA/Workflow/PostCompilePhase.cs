/*
 * Runs the post-compile target tasks in Priority order and, when the CheckMakeLevelReset toggle is
 * on, warns about make-relevant blocks whose make level was left set. Each task is initialised and
 * is executed only if that succeeds. Failures lower the result while the loop continues, and
 * AbortMake ends the phase immediately with false. The make-level warnings are only logged and
 * never change the returned value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow
{
    internal class PostCompilePhase
    {
        private readonly IMakeContext m_MakeContext;
        private readonly ITargetBasedMakeTask[] m_TargetBasedMakeTasks;

        public PostCompilePhase(IMakeContext ctx, IEnumerable<ITargetBasedMakeTask> targetBasedMakeTask)
        {
            m_MakeContext = ctx ?? throw new ArgumentNullException(nameof(ctx));
            // The tasks are sorted once here, and tasks with equal priority keep their input
            // order.
            m_TargetBasedMakeTasks = targetBasedMakeTask?.OrderBy(t => t.Priority).ToArray() ?? throw new ArgumentNullException(nameof(targetBasedMakeTask));
        }

        public bool Execute(IReadOnlyBlockContainer blockContainer, IProgress progress)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            bool success = true;

            using (progress.NextPhase("PostCompile checks"))
            {
                foreach (ITargetBasedMakeTask targetBasedMakeTask in m_TargetBasedMakeTasks)
                {
                    var result = targetBasedMakeTask.Init(m_MakeContext);
                    success &= result.Success;
                    if (result.AbortMake)
                    {
                        return false;
                    }

                    if (result.Success)
                    {
                        result = targetBasedMakeTask.Execute(blockContainer, m_MakeContext);
                        success &= result.Success;
                        if (result.AbortMake)
                        {
                            return false;
                        }
                    }
                }

                // This check is skipped when a task aborted, because that path has already
                // returned; it still runs after ordinary task failures.
                if (FeatureBuildParallelCompile.CheckMakeLevelReset.IsEnabled())
                {
                    // Cast throws InvalidCastException if the container yields anything other than
                    // this BlockInfo type.
                    LogWarningForBlocksWithMakeLevelDifferentToNone(blockContainer.GetBlocksRelevantForMake().Cast<BlockInfo>().ToList(), m_MakeContext.Logger);
                }

                return success;
            }
        }

        /// <summary>
        /// A warning is written only for blocks whose compile state is CompileBodyOnly and whose
        /// make level is not MakeLevel.No. All warnings go into the one general warnings cell.
        /// </summary>
        private void LogWarningForBlocksWithMakeLevelDifferentToNone(IReadOnlyCollection<BlockInfo> blocksRelevantForMake, IParallelMakeLogger logger)
        {
            foreach (var blockInfo in blocksRelevantForMake)
            {
                CompileNeededFor compileNeededFor = blockInfo.IECPLObject.CompileState;
                MakeLevel makeLevel = MakeUtilities.GetMakeLevel(blockInfo.IECPLObject.CoreObject);
                // If neededFor is equal to CompileBodyOnly and the makeLevel != MakeLevel.No the make level was not reset, which is a bug.
                if (compileNeededFor == CompileNeededFor.CompileBodyOnly && makeLevel != MakeLevel.No)
                {
                    var cell = logger.GetOrCreateGeneralWarningsMessageCell();
                    logger.LogDirect(MessageClass.Warning, 0, 0, $"{blockInfo.IECPLObject.Name} still has the following MakeLevels: {makeLevel}.", cell);
                }
            }
        }
    }
}
