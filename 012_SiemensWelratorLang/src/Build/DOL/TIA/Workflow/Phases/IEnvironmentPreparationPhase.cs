/*
 * Phase contract that works on the writable block container, reports through IProgress and returns
 * an EnvironmentPreparationPhaseResult.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
    internal interface IEnvironmentPreparationPhase
    {
        EnvironmentPreparationPhaseResult Execute(IBlockContainer blockContainer, IProgress progress);
    }
}
