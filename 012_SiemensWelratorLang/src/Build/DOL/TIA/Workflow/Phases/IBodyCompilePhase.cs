/*
 * Phase contract that takes BodyCompileInputData for the relevant blocks and reports its outcome
 * as a single bool.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
    internal interface IBodyCompilePhase
    {
        bool Execute(IEnumerable<BodyCompileInputData> blocksRelevantForBodyCompilePhase);
    }
}
