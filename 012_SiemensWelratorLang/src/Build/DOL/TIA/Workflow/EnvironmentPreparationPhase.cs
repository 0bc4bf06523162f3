/*
 * Runs the preparation tasks before compiling: first each target-wide task once, then every
 * per-object task on each block that the container marks relevant for make. Both task lists are
 * sorted by Priority once, in the constructor. Task failures are collected into the overall result
 * while work continues, but any task reporting AbortMake stops the phase at once with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow
{
    internal class EnvironmentPreparationPhase
    {
        private readonly IIecplObjectBasedMakeTask[] m_IIecplObjectBasedMakeTasks;
        private readonly ITargetBasedMakePreparationTask[] m_TargetBasedMakeTasks;
                
        private readonly IMakeContext m_MakeContext;

        public EnvironmentPreparationPhase(IMakeContext ctx,
            IEnumerable<IIecplObjectBasedMakeTask> iecplObjectBasedMakeTask,
            IEnumerable<ITargetBasedMakePreparationTask> targetBasedMakeTask)
        {
            m_MakeContext = ctx ?? throw new ArgumentNullException(nameof(ctx));
            // OrderBy is stable, so tasks with equal priority keep their input order; a null
            // sequence reaches the ?? branch and throws ArgumentNullException.
            m_TargetBasedMakeTasks = targetBasedMakeTask?.OrderBy(t => t.Priority).ToArray() ?? throw new ArgumentNullException(nameof(targetBasedMakeTask));
            m_IIecplObjectBasedMakeTasks = iecplObjectBasedMakeTask?
                                               .OrderBy(t => t.Priority)
                                               .ToArray() ?? throw new ArgumentNullException(nameof(iecplObjectBasedMakeTask));
        }

        public bool Execute(IBlockContainer blockContainer, IProgress progress)
        {
            if (blockContainer == null)
            {
                throw new ArgumentNullException(nameof(blockContainer));
            }

            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }
            
            bool success = true;          
            
            // The using block also disposes the progress phase on the early abort returns.
            using (progress.NextPhase("Prepare Environment"))
            {
                foreach (var targetBasedMakePreparationTask in m_TargetBasedMakeTasks)
                {
                    var result = targetBasedMakePreparationTask.Init(m_MakeContext);
                    success &= result.Success;
                    if (result.AbortMake)
                    {
                        return false;
                    }

                    // A target task whose Init failed is skipped but the loop goes on, and its
                    // failure already counts against success.
                    if (result.Success)
                    {
                        result = targetBasedMakePreparationTask.Execute(blockContainer, m_MakeContext);
                        success &= result.Success;
                        if (result.AbortMake)
                        {
                            return false;
                        }
                    }
                }

                foreach (BlockInfo blockInfo in blockContainer.GetBlocksRelevantForMake())
                {
                    // The loop runs block first, then task, so each block gets all per-object
                    // tasks in priority order before the next block starts.
                    foreach (var iecplObjectBasedMakeTask in m_IIecplObjectBasedMakeTasks)
                    {
                        var result = iecplObjectBasedMakeTask.Execute(blockInfo.IECPLObject, m_MakeContext);
                        success &= result.Success;
                        if (result.AbortMake)
                        {
                            return false;
                        }
                    }
                }
            }
            
            return success;
        }
    }
}
