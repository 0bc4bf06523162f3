/*
 * Runs a check action supplied by the constructor's caller, passing it the make logger. The action
 * is skipped when compilation reported errors or when the selection scope is Nothing. In every
 * case the task reports success without aborting, so the action can only surface problems through
 * the logger.
 */
using System;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Make;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class CheckOnMakeTask : IGlobalNonModifyingMakeTask
    {
        private readonly Action<IParallelMakeLogger> m_ExecuteCheckOnMake;

        public TaskPriority Priority { get; }

        public CheckOnMakeTask(TaskPriority priority, Action<IParallelMakeLogger> executeCheckOnMake)
        {
            Priority = priority;
            m_ExecuteCheckOnMake = executeCheckOnMake ?? throw new ArgumentNullException(nameof(executeCheckOnMake));
        }

        public MakeTaskResult Init(IMakeContext context)
        {
            return new MakeTaskResult { AbortMake = false, Success = true };
        }

        public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            if (context.CompileHasErrors)
            {
                // In case of ERROR/TERMINATE in BE or ST, Source->Link doesn't always work well, therefore 
                // checks which use checklink cannot be performed
                return new MakeTaskResult { AbortMake = false, Success = true };
            }

            // With a scope of Nothing, no check runs.
            if (context.Selection.Scope == MakeScope.ParallelMakeScope.Nothing)
            {
                return new MakeTaskResult { AbortMake = false, Success = true };
            }

            // The action's findings reach the make only through the logger. Any exception it
            // throws propagates out of Execute.
            m_ExecuteCheckOnMake.Invoke(context.Logger);
            return new MakeTaskResult { AbortMake = false, Success = true };
        }
    }
}
