/*
 * Phase contract that combines object preparation with interface compilation over a writable block
 * container and the make context, and returns a single combined result.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
    internal interface IObjectPreparationAndInterfaceCompilePhase
    {
        ObjectPreparationAndInterfaceCompilePhaseResult Execute(IBlockContainer blockContainer, IMakeContext context);
    }
}
