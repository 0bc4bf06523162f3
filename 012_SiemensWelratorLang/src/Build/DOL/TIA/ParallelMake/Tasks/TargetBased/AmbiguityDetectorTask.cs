/*
 * Runs the ambiguity detector over the target for a compile scope that Init builds from the
 * current selection. Init must run before Execute, because Execute uses the stored scope.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using System;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
  internal class AmbiguityDetectorTask : IGlobalNonModifyingMakeTask
  {
    readonly IAmbiguityDetector m_AmbiguityDetector;
    readonly Func<IParallelMakeSelection, CompileScope> m_CreateCompileScope;

    /// <summary>
    /// Set by Init and read by Execute.
    /// </summary>
    CompileScope m_CompileScope;

    public TaskPriority Priority { get; }

    public AmbiguityDetectorTask(TaskPriority priority, Func<IParallelMakeSelection, CompileScope> createCompileScope, IAmbiguityDetector ambiguityDetector)
    {
      Priority = priority;
      m_CreateCompileScope = createCompileScope ?? throw new ArgumentNullException(nameof(createCompileScope));
      m_AmbiguityDetector = ambiguityDetector ?? throw new ArgumentNullException("ambiguityDetector");
    }

    public MakeTaskResult Init(IMakeContext context)
    {
      if (context == null)
        throw new ArgumentNullException(nameof(context));

      if (m_AmbiguityDetector == null)
        throw new InvalidOperationException("Could not get the AmbiguityDetector instance. Ambiguity check could not be executed.");

      m_CompileScope = m_CreateCompileScope(context.Selection);

      return new MakeTaskResult { Success = true, AbortMake = false };
    }

    public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
    {
      var ambiguitiesFound = false;
      // The callback records that an ambiguity was reported and gives the detector the logger's
      // general errors cell to write into; if the detector never calls it, the task succeeds.
      m_AmbiguityDetector.CheckForAmbiguities(context.Target, m_CompileScope, context.Logger.FeedbackContext, () =>
      {
        ambiguitiesFound = true;
        return context.Logger.GetOrCreateGeneralErrorsMessageCell();
      });

      // Ambiguities fail the task but never request an abort of the make.
      return new MakeTaskResult { Success = !ambiguitiesFound, AbortMake = false };
    }
  }
}
