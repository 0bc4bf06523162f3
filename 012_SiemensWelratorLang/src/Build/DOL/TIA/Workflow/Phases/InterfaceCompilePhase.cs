/*
 * Runs the interface compile for a set of blocks. The blocks are fed into the shared sequencer and
 * each is flagged with the Syntax make level. They are read back in sequence order and each one is
 * compiled with an entity interface compiler from the factory, using a per-object compile logger.
 * Successful blocks lose their interface-relevant make levels, while failed ones keep them. After
 * the loop, the sequencer's dependency edges are checked against cluster order, and one result per
 * compiled block is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Sequencing;
using Siemens.Welrator.Lang.Build.DOL.TIA.Workflow;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.TIA; 

 namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
   internal class InterfaceCompilePhase : IInterfaceCompilePhase
   {
      /// <summary>
      /// Shared across calls: every Execute call refills it, and its Dependencies are read only
      /// after all blocks of that call have been compiled.
      /// </summary>
      private readonly ISequencer m_Sequencer;

      private readonly IMakeContext m_MakeContext;

      private readonly ICompilationServiceFactory m_CompilationServiceFactory;

      public InterfaceCompilePhase(ISequencer sequencer,
                                   ICompilationServiceFactory compilationServiceFactory,
                                   IMakeContext makeContext)
      {
         m_Sequencer = sequencer ?? throw new ArgumentNullException(nameof(sequencer));
         m_MakeContext = makeContext ?? throw new ArgumentNullException(nameof(makeContext));
         m_CompilationServiceFactory = compilationServiceFactory ?? throw new ArgumentNullException(nameof(compilationServiceFactory));
      }

      /// <summary>
      /// Produces a result for every sequenced block, whether it succeeded or failed. A failing
      /// block does not stop the loop; failures only show in the returned results or through the
      /// dependency check.
      /// </summary>
      public IReadOnlyCollection<InterfaceCompileResult> Execute(IEnumerable<IBlockInfo> objectsRelevantForInterfaceCompilePhase)
      {
         // Keyed by block id, so if the sequence yields the same id twice, Add throws an
         // ArgumentException.
         Dictionary<BlockInfoId, InterfaceCompileResult> compileResults = new Dictionary<BlockInfoId, InterfaceCompileResult>();
         IReadOnlyList<IBlockInfo> objectsForInterfaceCompile;

         PrepareBlocksForInterfaceAndBodyCompile(m_Sequencer, objectsRelevantForInterfaceCompilePhase, out objectsForInterfaceCompile);

         // The progress phase covers both the compile loop and the cluster dependency check, and
         // it is closed when the using block ends.
         using (m_MakeContext.Progress.NextPhase("Adapt interface", 0))
         {
            foreach (IBlockInfo blockInfo in objectsForInterfaceCompile)
            {
               IEntityInterfaceCompiler interfaceCompiler = m_CompilationServiceFactory.CreateEntityInterfaceCompiler(blockInfo.CompileEntity);
               ICompileLogger compileLogger = m_MakeContext.Logger.GetOrCreateCompileLogger(blockInfo.IECPLObject.Name);

               // The full-rebuild and extension-memory-reset flags are passed straight through
               // from the make context's build parameters.
               bool result = interfaceCompiler.Compile(blockInfo.ShouldMakeInterfaceWithIdents(), compileLogger, m_MakeContext.BuildParameter.RebuildAll, m_MakeContext.BuildParameter.ResetExtensionMemory);

               if (result)
               {
                  // Only a successful compile clears the interface-relevant make levels, so a
                  // failed block still carries them for later phases.
                  ResetInterfaceRelevantMakeLevels(blockInfo);
                  compileResults.Add(blockInfo.Id, new InterfaceCompileResult(blockInfo, true));
               }
               else
               {
                  compileResults.Add(blockInfo.Id, new InterfaceCompileResult(blockInfo, false));
               }
            }

            // Has to run after the loop, because it needs the result of every source block.
            VerifyClusterDependencies(compileResults, m_Sequencer.Dependencies);
         }
         return compileResults.Values;
      }

      /// <summary>
      /// Throws for any edge whose source has a smaller GeneratorOrder than its destination when
      /// the source compiled successfully or has no result at all. Edges with a null end, edges
      /// within one cluster and edges toward a lower cluster are ignored. Example: a source in
      /// cluster 1 depending on a destination in cluster 2 throws if the source succeeded, but
      /// passes if the source failed.
      /// </summary>
      private static void VerifyClusterDependencies(IDictionary<BlockInfoId, InterfaceCompileResult> compileResults, IReadOnlyList<Toolbox.DotNet.Sort.Topological.Edge<IBlockInfo>> dependencies)
      {
         IEnumerable<Toolbox.DotNet.Sort.Topological.Edge<IBlockInfo>> higherDependencies = dependencies.Where(edge => edge.Source != null && edge.Dest != null && edge.Source.CompileEntity.GeneratorOrder < edge.Dest.CompileEntity.GeneratorOrder);
         foreach (Toolbox.DotNet.Sort.Topological.Edge<IBlockInfo> edge in higherDependencies)
         {
            if (compileResults.TryGetValue(edge.Source.Id, out InterfaceCompileResult compileResult))
            {
               if (compileResult.SuccessfulCompile)
               {
                  throw new InvalidOperationException($"The successfully compiled block '{edge.Source.Name}' (cluster {edge.Source.CompileEntity.GeneratorOrder}) has a dependency to block '{edge.Dest.Name}' (cluster {edge.Dest.CompileEntity.GeneratorOrder}) from a 'higher' cluster!");
               }
            }
            else
            {
               throw new InvalidOperationException("Block '" + edge.Source.Name + "' has no interface compile result!");
            }
         }
      }

      private static void ResetInterfaceRelevantMakeLevels(IBlockInfo blockInfo)
      {
         blockInfo.RemoveMakeLevel(Model.Structures.MakeLevel.InterfaceRelevantMakeLevels);
      }

      private void PrepareBlocksForInterfaceAndBodyCompile(ISequencer sequencer, IEnumerable<IBlockInfo> objectsRelevantForInterfaceCompilePhase, out IReadOnlyList<IBlockInfo> objectsForInterfaceCompile)
      {
         // Reset runs before any block is added, so the sequence and Dependencies are built from
         // this call's input.
         sequencer.Reset();

         foreach (IBlockInfo blockInfo in objectsRelevantForInterfaceCompilePhase)
         {
            sequencer.AddBlock(blockInfo);
            // Every input block is flagged with the Syntax make level before sequencing, whatever
            // the outcome of its later compile.
            Make.MakeUtilities.SetMakeLevel(blockInfo.IECPLObject.CoreObject, Model.Structures.MakeLevel.Syntax, true);
         }

         // ToList takes a snapshot, so the compile loop walks a fixed list.
         objectsForInterfaceCompile = sequencer.GetBlocksInSeq(false).ToList();
      }
   }
}
