/*
 * Compiles block bodies inside one compile session. Execute turns the input into a list once,
 * opens a session holding a block interface environment session, a configured types generator
 * session, a data block blob generator and that same list, and passes session and list to a
 * strategy. A feature toggle picks the strategy: parallel on the background scheduler, or
 * sequential. The result is the strategy's bool, and the session is disposed after the strategy
 * returns or throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logger;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases {

   internal class BodyCompilePhase : IBodyCompilePhase {
      private readonly ICompilationServiceFactory m_CompilationServiceFactory;
      private readonly IBlockInterfaceEnvironmentFactory m_BlockInterfaceEnvironmentFactory;
      private readonly IMakeContext m_MakeContext;
      private readonly IScheduler m_BackgroundCompileScheduler;
      private readonly ISwTargetFeatures m_SwTargetFeatures;

      public BodyCompilePhase(
         ICompilationServiceFactory compilationServiceFactory,
         IBlockInterfaceEnvironmentFactory blockInterfaceEnvironmentFactory,
         IMakeContext makeContext,
         IScheduler backgroundCompileScheduler,
         ISwTargetFeatures swTargetFeatures
      ) {

         m_CompilationServiceFactory = compilationServiceFactory ?? throw new ArgumentNullException(nameof(compilationServiceFactory));
         m_BlockInterfaceEnvironmentFactory = blockInterfaceEnvironmentFactory ?? throw new ArgumentNullException(nameof(blockInterfaceEnvironmentFactory));
         m_MakeContext = makeContext ?? throw new ArgumentNullException(nameof(makeContext));
         m_BackgroundCompileScheduler = backgroundCompileScheduler ?? throw new ArgumentNullException(nameof(backgroundCompileScheduler));
         m_SwTargetFeatures = swTargetFeatures ?? throw new ArgumentNullException(nameof(swTargetFeatures));
      }

      public bool Execute(IEnumerable<BodyCompileInputData> bodiesRelevantForBodyCompilePhase) {
         // Materializing once means the sequence is enumerated a single time and the session and
         // the strategy see the identical list.
         var inputList = bodiesRelevantForBodyCompilePhase.ToList();
         using (var ctx = new CompileSession(
            m_BlockInterfaceEnvironmentFactory.CreateBlockInterfaceEnvironmentSession(),
            m_CompilationServiceFactory,
            m_SwTargetFeatures,
            m_BlockInterfaceEnvironmentFactory.CreateConfiguredTypesGeneratorSession(),
            m_BlockInterfaceEnvironmentFactory.CreateDataBlockBlobGenerator(),
            inputList)) {
            // The strategy determines whether or not we perform the actual compilation in parallel, with background threads, or sequentially on the main thread
            var compileStrategy = GetCompileStrategy();
            return compileStrategy.Compile(m_MakeContext.Progress, inputList, ctx);
         }
      }

      /// <summary>
      /// A new strategy is built on every call and the toggle is read at call time, so a changed
      /// toggle affects the next Execute.
      /// </summary>
      internal ICompileStrategy GetCompileStrategy() {
         // multithreading is not an actual property of the block compiler, but it is how the body compile phase compiles bodies
         // we need to round up the shared services to tell the strategy how to compile single blocks
         var sharedCompileStrategyServices = new SharedCompileStrategyServices(m_MakeContext);

         ICompileStrategy strategy;
         // When the toggle is on, compilation goes through the background scheduler; otherwise it
         // stays on the calling thread.
         if(FeatureBuildParallelCompile.ParallelCompile) {
            strategy = new ParallelCompileStrategy(m_BackgroundCompileScheduler, sharedCompileStrategyServices);
         }
         else {
            strategy = new SequentialCompileStrategy(sharedCompileStrategyServices);
         }
         return strategy;
      }
   }
}
