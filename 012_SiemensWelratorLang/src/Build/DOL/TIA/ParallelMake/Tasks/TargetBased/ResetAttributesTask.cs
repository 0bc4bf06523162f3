/*
 * Calls a supplied action that resets the next build level, but only when the selection scope is
 * Plc. The task always succeeds and never aborts.
 */
using System;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class ResetAttributesTask : IGlobalNonModifyingMakeTask
    {
        private readonly Action m_ResetNextBuildLevel;

        public TaskPriority Priority { get; }

        public ResetAttributesTask(TaskPriority priority, Action resetNextBuildLevel)
        {
            Priority = priority;
            m_ResetNextBuildLevel = resetNextBuildLevel ?? throw new ArgumentNullException(nameof(resetNextBuildLevel));
        }

        public MakeTaskResult Init(IMakeContext context)
        {
            return new MakeTaskResult { AbortMake = false, Success = true };
        }

        public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            // Any other scope value skips the reset.
            if (context.Selection.Scope == ParallelMakeScope.Plc)
            {
                m_ResetNextBuildLevel();
            }

            return new MakeTaskResult { Success = true, AbortMake = false };
        }
    }
}
