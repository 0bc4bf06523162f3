/*
 * Hands the controller target to a delayed semantic-tree consistency validator instead of running
 * a validation inside Execute. The task itself checks nothing, so it always reports success and
 * never aborts the make.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Symbols;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class SemanticTreeValidationTask : IGlobalNonModifyingMakeTask
    {
        private readonly IDelayedSemanticTreeConsistencyValidator m_DelayedSemanticTreeConsistencyValidator;
        private readonly ICoreObject m_ControllerTarget;

        public SemanticTreeValidationTask(TaskPriority taskPriority,
            IDelayedSemanticTreeConsistencyValidator delayedSemanticTreeConsistencyValidator, ICoreObject controllerTarget)
        {
            Priority = taskPriority;
            m_DelayedSemanticTreeConsistencyValidator = delayedSemanticTreeConsistencyValidator ?? throw new ArgumentNullException(nameof(delayedSemanticTreeConsistencyValidator));
            m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
        }

        public TaskPriority Priority { get; }

        public MakeTaskResult Init(IMakeContext context)
        {
            return new MakeTaskResult { Success = true, AbortMake = false };
        }

        public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            // Nothing is returned from the validator here, so no outcome of the validation becomes
            // part of this task's result.
            m_DelayedSemanticTreeConsistencyValidator.QueueSemanticTreeValidation(m_ControllerTarget);
            return new MakeTaskResult { Success = true, AbortMake = false };
        }
    }
}
