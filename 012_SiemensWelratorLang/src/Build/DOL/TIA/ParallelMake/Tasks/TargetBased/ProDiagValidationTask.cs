/*
 * Runs the ProDiag target post-compile step for the controller target. Execute turns the current
 * selection into a compile scope through the supplied factory. It then passes that scope, together
 * with the target and the make logger, to the step. The task always reports success and never
 * aborts.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Compiler;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class ProDiagValidationTask : IGlobalNonModifyingMakeTask
    {
        private readonly Func<IParallelMakeSelection, CompileScope> m_CreateCompileScope;
        private readonly IProDiagTargetPostCompileStep m_ProDiagTargetPostCompileStep;
        private readonly ICoreObject m_ControllerTarget;

        public TaskPriority Priority { get; }

        public ProDiagValidationTask(TaskPriority priority, Func<IParallelMakeSelection, CompileScope> createCompileScope, IProDiagTargetPostCompileStep proDiagPostCompileStep, ICoreObject controllerTarget)
        {
            Priority = priority;
            m_CreateCompileScope = createCompileScope ?? throw new ArgumentNullException(nameof(createCompileScope));
            m_ProDiagTargetPostCompileStep = proDiagPostCompileStep ?? throw new ArgumentNullException(nameof(proDiagPostCompileStep));
            m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
        }

        public MakeTaskResult Init(IMakeContext context)
        {
            return new MakeTaskResult { AbortMake = false, Success = true };
        }

        public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            // The scope is built anew on each Execute from the context's selection, so it follows
            // the current make selection.
            var compileScope = m_CreateCompileScope(context.Selection);
            // The logger is cast to ITiaCompileLogger, so the context's logger must implement that
            // interface, or an InvalidCastException is thrown before the step runs.
            m_ProDiagTargetPostCompileStep?.DoActions(m_ControllerTarget, compileScope, (ITiaCompileLogger)context.Logger);
            return new MakeTaskResult { Success = true, AbortMake = false };
        }
    }
}
