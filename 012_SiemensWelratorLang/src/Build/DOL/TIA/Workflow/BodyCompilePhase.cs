/*
 * Runs the body compile for a set of blocks. Each block is paired with a compile entity, and one
 * compile session is opened with the environment, configured-types and data-block generators from
 * the interface environment factory. The whole set is then handed to either a parallel or a
 * sequential compile strategy. The session lives only for that single Compile call and is disposed
 * afterwards, and the boolean result comes straight from the strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Sequencing;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Services;
using BlockInfo = Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.BlockInfo;
using ICompileSession = Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileSession;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow
{
    /// <summary>
    ///  Phase for executing the body compile (as it was after the interface compile phase of the "new" way :)
    ///  this can be done in a sequential way or in a parallel way depending on feature toggles 
    /// </summary>
    internal class BodyCompilePhase
    {
        private readonly ICompileEntityFactory m_CompileEntityFactory;
        private readonly IEntityCompilerFactory m_EntityCompilerFactory;
        private readonly IBlockInterfaceEnvironmentFactory m_BlockInterfaceEnvironmentFactory;
        private readonly IParallelMakeLogger m_ParallelMakeLogger;
        private readonly IProgress m_Progress;
        /// <summary>
        /// Only the parallel strategy uses it, but it is required to be non-null in every case.
        /// </summary>
        private readonly IScheduler m_BackgroundCompileScheduler;
        private readonly ISwTargetFeatures m_SwTargetFeatures;

        public BodyCompilePhase(ICompileEntityFactory compileEntityFactory, IEntityCompilerFactory entityCompilerFactory, IBlockInterfaceEnvironmentFactory blockInterfaceEnvironmentFactory, IParallelMakeLogger parallelMakeLogger, IProgress progress, IScheduler backgroundCompileScheduler, ISwTargetFeatures swTargetFeatures)
        {
            m_CompileEntityFactory = compileEntityFactory ?? throw new ArgumentNullException(nameof(compileEntityFactory));
            m_EntityCompilerFactory = entityCompilerFactory ?? throw new ArgumentNullException(nameof(entityCompilerFactory));
            m_BlockInterfaceEnvironmentFactory = blockInterfaceEnvironmentFactory ?? throw new ArgumentNullException(nameof(blockInterfaceEnvironmentFactory));
            m_ParallelMakeLogger = parallelMakeLogger ?? throw new ArgumentNullException(nameof(parallelMakeLogger));
            m_Progress = progress ?? throw new ArgumentNullException(nameof(progress));
            m_BackgroundCompileScheduler = backgroundCompileScheduler ?? throw new ArgumentNullException(nameof(backgroundCompileScheduler));
            m_SwTargetFeatures = swTargetFeatures ?? throw new ArgumentNullException(nameof(swTargetFeatures));
        }

        public bool Execute(IEnumerable<BlockInfo> blocksToCompile)
        {
            // Because Select is deferred, compile entities are created only while the strategy
            // enumerates the sequence, and anew on every enumeration. A null entity throws
            // ArgumentNullException from CompileTaskData at that point.
            IEnumerable<CompileTaskData> compileTasks = blocksToCompile
                .Select(blockInfo => new CompileTaskData(blockInfo.IECPLObject, m_CompileEntityFactory.CreateCompileEntity(blockInfo.IECPLObject)));
            // The strategy must finish all work with this session before Compile returns, because
            // the using block disposes it right after.
            using (var compileSession = new CompileSession(
                       m_BlockInterfaceEnvironmentFactory.CreateBlockInterfaceEnvironmentSession(),
                       m_EntityCompilerFactory,
                       m_SwTargetFeatures,
                       m_BlockInterfaceEnvironmentFactory.CreateConfiguredTypesGeneratorSession(),
                       m_BlockInterfaceEnvironmentFactory.CreateDataBlockBlobGenerator()))
            {
                // The strategy is chosen on every Execute call, so a change to the toggle takes
                // effect on the next call.
                ICompileStrategy strategy = SelectCompileStrategy();
                return strategy.Compile(compileTasks, compileSession);
            }
        }

        private ICompileStrategy SelectCompileStrategy()
        {
            ICompileStrategy strategy;
            // Only the parallel strategy receives the background scheduler; the sequential one
            // gets just the logger and progress.
            if (FeatureBuildParallelCompile.ParallelCompile)
            {
                strategy = new ParallelCompileStrategy(m_BackgroundCompileScheduler, m_ParallelMakeLogger, m_Progress);
            }
            else
            {
                strategy = new SequentialCompileStrategy(m_ParallelMakeLogger, m_Progress);
            }

            return strategy;
        }

        /// <summary>
        /// Pairs a block object with its compile entity for the strategies; both are required, so
        /// construction fails at once on null.
        /// </summary>
        internal class CompileTaskData : ICompileTaskData
        {
            public IIECPLObject IecplObject { get; }
            public ICompileEntity CompileEntity { get; }

            public CompileTaskData(IIECPLObject iecplObject, ICompileEntity compileEntity)
            {
                IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
                CompileEntity = compileEntity ?? throw new ArgumentNullException(nameof(compileEntity));
            }
        }
    }
}
