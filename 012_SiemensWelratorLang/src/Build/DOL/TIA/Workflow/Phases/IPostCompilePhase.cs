/*
 * Phase contract that runs over the writable block container with progress reporting and returns a
 * bool.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
    internal interface IPostCompilePhase
    {
        bool Execute(IBlockContainer blockContainer, IProgress progress);
    }
}
