/*
 * Carries the outcome of the preparation and interface compile walk: an abort flag, and the blocks
 * whose interface compile failed.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
   internal class ObjectPreparationAndInterfaceCompilePhaseResult
   {
      public ObjectPreparationAndInterfaceCompilePhaseResult(bool abortMakeWorkflow, IReadOnlyCollection<IBlockInfo> failedBlocksIrrelevantForBodyCompilePhase)
      {
         AbortMakeWorkflow = abortMakeWorkflow;
         // A null list becomes an empty list, so callers can enumerate the failed blocks without
         // null checks, including after an abort.
         FailedBlocksIrrelevantForBodyCompilePhase = failedBlocksIrrelevantForBodyCompilePhase ?? new List<IBlockInfo>();
      }

      public bool AbortMakeWorkflow { get; }

      public IReadOnlyCollection<IBlockInfo> FailedBlocksIrrelevantForBodyCompilePhase { get; }
   }
}
