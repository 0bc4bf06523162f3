/*
 * Runs one make of a controller target as a fixed chain of phases: data collection fills a block
 * container, environment preparation runs global tasks that may add or remove blocks, then
 * interface compile, body compile and post compile follow. Each phase is built by the phase
 * factory around the shared make context. Phase outcomes are folded into the context's
 * CompileHasErrors with |=, so an error recorded early stays set for the whole run. After each
 * phase an abort request or a user cancellation returns (false, null), skipping later phases and
 * the completion notification. The container is disposed on each return path once it exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection;
using Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Config;
using Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow {

   internal class ParallelMakeWorkflow {

      private readonly VELVOTROInfo m_PLCInfo;
      private readonly IBlockInterfaceCompileSupport m_BlockInterfaceCompileSupport;
      /// <summary>
      /// Controller target taken from the PLC info; it is handed to data collection, and its Id
      /// keys the body compile phase.
      /// </summary>
      private readonly ICoreObject m_Target;
      private readonly TIA.ParallelMake.IMakeContext m_MakeContext;
      private readonly IBlockChangedDetectorFactory m_BlockChangedDetectorFactory;
      private readonly IParallelMakePhaseFactory m_ParallelMakePhaseFactory;

      public ParallelMakeWorkflow(VELVOTROInfo plcInfo, TIA.ParallelMake.IMakeContext makeContext, IBlockChangedDetectorFactory blockChangedDetectorFactory, IParallelMakePhaseFactory parallelMakePhaseFactory, IBlockInterfaceCompileSupport blockInterfaceCompileSupport) {
         m_PLCInfo = plcInfo ?? throw new ArgumentNullException(nameof(plcInfo));
         m_Target = plcInfo.ControllerTarget ?? throw new ArgumentNullException(nameof(plcInfo.ControllerTarget));
         m_BlockInterfaceCompileSupport = blockInterfaceCompileSupport ??
                                          throw new ArgumentNullException(nameof(blockInterfaceCompileSupport));
         m_MakeContext = makeContext ?? throw new ArgumentNullException(nameof(makeContext));
         m_BlockChangedDetectorFactory = blockChangedDetectorFactory ??
                                         throw new ArgumentNullException(nameof(blockChangedDetectorFactory));
         m_ParallelMakePhaseFactory = parallelMakePhaseFactory ??
                                      throw new ArgumentNullException(nameof(parallelMakePhaseFactory));
      }

      /// <summary>
      /// Returns the overall success and a snapshot of the blocks relevant for make; on any abort
      /// or cancellation the collection is null, so callers must check the flag first.
      /// </summary>
      public (bool, IReadOnlyCollection<TIA.ParallelMake.DataCollection.IBlockInfo>) CompileInternal(IParallelMakeConfiguration configuration, IReadOnlyCollection<TIA.ParallelMake.DataCollection.IBlockInfo> additionalBlocksForPostCompile) {

         ((IMakeContextInternal)m_MakeContext).OnStartingCompile(m_PLCInfo);

         // A container may already exist when this branch is taken, and the using block below is
         // not reached, so it is disposed here.
         if (!DataCollectionPhase(configuration.CompileFilter, out var blockContainer) || m_MakeContext.Progress.UserCanceledCompile) {
            blockContainer?.Dispose();
            return (false, null);
         }

         using (blockContainer) {

            var environmentPreparationPhaseData = EnvironmentPreparationPhase(configuration, blockContainer);
            // A failed preparation only marks errors; the workflow stops only if a task asked to
            // abort, otherwise interface compile still runs.
            m_MakeContext.CompileHasErrors |= !environmentPreparationPhaseData.Success;
            if (environmentPreparationPhaseData.AbortMake || m_MakeContext.Progress.UserCanceledCompile) 
               return (false, null);

            var interfacePhaseData = ExecuteObjectPreparationAndInterfaceCompilePhase(configuration, blockContainer);
            // Blocks whose interface compile failed count as errors but are passed on, so body
            // compile can mark them instead of dropping them.
            m_MakeContext.CompileHasErrors |= interfacePhaseData.FailedBlocksIrrelevantForBodyCompilePhase.Count > 0;
            if (interfacePhaseData.AbortMakeWorkflow || m_MakeContext.Progress.UserCanceledCompile)
               return (false, null);

            // Body compile has no abort signal of its own; only a user cancellation stops the run
            // before post compile.
            m_MakeContext.CompileHasErrors |= !BodyCompilePhase(blockContainer, interfacePhaseData.FailedBlocksIrrelevantForBodyCompilePhase);
            if (m_MakeContext.Progress.UserCanceledCompile) 
               return (false, null);

            // Post compile runs even when earlier phases recorded errors, as long as nothing
            // aborted or was cancelled.
            m_MakeContext.CompileHasErrors |= !PostCompilePhase(configuration, blockContainer, additionalBlocksForPostCompile);

            m_MakeContext.NotifyOnMake.OnCompileFinished(!m_MakeContext.CompileHasErrors, blockContainer.GetBlocksRelevantForBodyCompilePhase(), configuration.FinalizeCompile);

            if (configuration.FinalizeCompile) {
               m_MakeContext.Logger.LogAllBlocksUpToDate(m_MakeContext.Selection);
            }
            // ToList copies the blocks before the using block disposes the container.
            return (!m_MakeContext.CompileHasErrors, blockContainer.GetBlocksRelevantForMake().ToList());
         }
      }

      private ObjectPreparationAndInterfaceCompilePhaseResult ExecuteObjectPreparationAndInterfaceCompilePhase(IParallelMakeConfiguration configuration, TIA.ParallelMake.DataCollection.IBlockContainer blockContainer) {
         var objectPreparationPhase = m_ParallelMakePhaseFactory
            .CreateObjectPreparationAndInterfaceCompilePhase(configuration, m_MakeContext);

         var phaseResult = objectPreparationPhase.Execute(blockContainer, m_MakeContext);

         // Listeners are told whether an abort was requested before CompileInternal acts on it.
         m_MakeContext.NotifyOnMake.OnInterfacesCompiled(phaseResult.AbortMakeWorkflow);
         return phaseResult;
      }

      private bool DataCollectionPhase(ICompileFilter compileFilter, out TIA.ParallelMake.DataCollection.IBlockContainer blockContainer) {

         // The first argument is true when the selection is neither the PLC nor its default unit.
         blockContainer = m_ParallelMakePhaseFactory.CreateDataCollectionPhase(
            !m_MakeContext.Selection.IsPlcOrDefaultUnit(),
            m_Target,
            compileFilter,
            m_MakeContext.Progress,
            m_MakeContext.Logger
         );
         return true;
      }
      
      private EnvironmentPreparationPhaseResult EnvironmentPreparationPhase(IParallelMakeConfiguration configuration, TIA.ParallelMake.DataCollection.IBlockContainer blockContainer) {
         var envPreparationPhase = m_ParallelMakePhaseFactory
            .CreateEnvironmentPreparationPhase(configuration, m_MakeContext);

         var phaseResult = envPreparationPhase.Execute(blockContainer, m_MakeContext.Progress);

         m_MakeContext.NotifyOnMake.OnPreparationDone(phaseResult.AbortMake);
         return phaseResult;
      }

      private bool BodyCompilePhase(TIA.ParallelMake.DataCollection.IReadOnlyBlockContainer blockContainer, IReadOnlyCollection<TIA.ParallelMake.DataCollection.IBlockInfo> blocksWithFailedInterfaceCompile) {
         // The detector is disposed when the phase ends, including when it throws.
         using (m_BlockChangedDetectorFactory.MonitorAndThrow(DetectorConfig.Interface, "BodyCompilePhase")) {
            var bodyCompilePhase = m_ParallelMakePhaseFactory.CreateBodyCompilePhase(m_MakeContext, m_Target.Id);
            // Blocks are sorted by GeneratorOrder, so orders 3, 1, 2 are compiled as 1, 2, 3; each
            // input's flag is false exactly when that block is in the failed interface list.
            var inputData = blockContainer.GetBlocksRelevantForBodyCompilePhase()
            .OrderBy(b => b.CompileEntity.GeneratorOrder)
            .Select(block => new TIA.ParallelMake.Strategy.BodyCompileInputData(block, !blocksWithFailedInterfaceCompile.Contains(block))).ToList();
            return bodyCompilePhase.Execute(inputData);
         }
      }
      
      private bool PostCompilePhase(IParallelMakeConfiguration configuration, TIA.ParallelMake.DataCollection.IBlockContainer blockContainer, IReadOnlyCollection<TIA.ParallelMake.DataCollection.IBlockInfo> additionalBlocksForPostCompile) {
         // The extra blocks must be in the container before the post compile phase executes,
         // because that execution makes the container read-only.
         foreach (var additionalBlock in additionalBlocksForPostCompile) {
            blockContainer.AddBlock(additionalBlock, false); // add the blocks to the container that should be post compiled although they aren't relevant for make
         }

         var postCompilePhase = m_ParallelMakePhaseFactory
            .CreatePostCompilePhase(configuration, m_MakeContext);

         // This method makes the block containers non editable(read only)
         var success = postCompilePhase.Execute(blockContainer, m_MakeContext.Progress);
         return success;
      }
   }
}
