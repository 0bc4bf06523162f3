/*
 * Creates the phases of a parallel make. The data collection step returns the IBlockContainer
 * itself, and the environment preparation and post-compile phases later take that container as
 * input. The preparation and post-compile factories take the shared configuration and make
 * context, while the body phase takes the make context and a target ObjectId.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Config;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
    internal interface IParallelMakePhaseFactory
    {
        IBlockContainer CreateDataCollectionPhase(bool collectDependencies, ICoreObject target, ICompileFilter compileFilter, IProgress progress,
            IParallelMakeLogger logger);

        IEnvironmentPreparationPhase CreateEnvironmentPreparationPhase(IParallelMakeConfiguration configuration, IMakeContext makeContext);
        IObjectPreparationAndInterfaceCompilePhase CreateObjectPreparationAndInterfaceCompilePhase(IParallelMakeConfiguration configuration, IMakeContext ctx);
        IBodyCompilePhase CreateBodyCompilePhase(IMakeContext makeContext, ObjectId targetId);
        IPostCompilePhase CreatePostCompilePhase(IParallelMakeConfiguration configuration, IMakeContext makeContext);
    }
}
