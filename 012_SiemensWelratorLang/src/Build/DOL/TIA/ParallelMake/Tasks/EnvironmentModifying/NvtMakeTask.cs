/*
 * Runs one whole make of the software target through the make system as a global task, and reports
 * only whether it succeeded. Execute casts the context's target to a software target. It builds a
 * logger provider from the context's feedback context, the message path factory and the controller
 * target, and gets the compile scope from the selection through the injected callback. The build
 * parameter's RebuildAll flag picks a full rebuild over an incremental build.
 */
using System;

using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.MakeScope;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying
{
  internal class NvtMakeTask : IGlobalEnvironmentModifyingTask
  {
    private readonly IMessagePathFactory m_MessagePathFactory;
    private readonly IMakeSystem m_MakeSystem;
    private readonly ICoreObject m_ControllerTarget;
    private readonly Func<IParallelMakeSelection, CompileScope> m_CreateCompileScope;

    public TaskPriority Priority { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="NvtMakeTask"/> class.
    /// </summary>
    /// <param name="priority">The priority.</param>
    /// <param name="messagePathFactory">The message path factory.</param>
    /// <param name="makeSystem">The make system.</param>
    /// <param name="controllerTarget">The controller target.</param>
    /// <param name="createCompileScope">Callback to create the compile scope.</param>
    public NvtMakeTask(TaskPriority priority, IMessagePathFactory messagePathFactory, IMakeSystem makeSystem, ICoreObject controllerTarget, Func<IParallelMakeSelection, CompileScope> createCompileScope)
    {
      Priority = priority;
      m_MessagePathFactory = messagePathFactory ?? throw new ArgumentNullException(nameof(messagePathFactory));
      m_MakeSystem = makeSystem ?? throw new ArgumentNullException(nameof(makeSystem));
      m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
      m_CreateCompileScope = createCompileScope ?? throw new ArgumentNullException(nameof(createCompileScope));
    }

    public EnvironmentModifyingMakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }

      // The direct cast throws InvalidCastException when the context target does not implement
      // ISwTarget.
      var swTarget = (ISwTarget)context.Target;
      ILoggerProvider loggerProvider = new MakeDocumentLoggerProvider(context.Logger.FeedbackContext, m_MessagePathFactory, m_ControllerTarget);
      var compileScope = m_CreateCompileScope.Invoke(context.Selection);

      // Both branches wrap the same compile scope in a new CompileScopeImpl, and the make system's
      // returned flag becomes Success unchanged.
      bool success = context.BuildParameter.RebuildAll ? m_MakeSystem.Rebuild(swTarget, loggerProvider, new CompileScopeImpl(compileScope))
                                                       : m_MakeSystem.Build(swTarget, loggerProvider, new CompileScopeImpl(compileScope));

      // This uses the parameterless constructor, so BlocksRelevantForMake and DeletedBlocks are
      // empty. AbortMake stays false even when the build fails.
      var result = new EnvironmentModifyingMakeTaskResult
      {
        Success = success,
        AbortMake = false
      };

      return result;
    }
  }
}
