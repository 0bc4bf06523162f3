/*
 * Phase contract that takes the block infos relevant for interface compilation and returns a
 * read-only collection of InterfaceCompileResult.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
    internal interface IInterfaceCompilePhase
    {
        IReadOnlyCollection<InterfaceCompileResult> Execute(IEnumerable<IBlockInfo> objectsRelevantForInterfaceCompilePhase);
    }
}
