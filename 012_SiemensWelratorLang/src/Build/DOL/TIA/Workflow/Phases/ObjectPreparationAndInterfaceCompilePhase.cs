/*
 * Walks the block container cluster by cluster. For each cluster it first runs object preparation,
 * whose tasks can add, change or delete blocks in the container. It then interface-compiles the
 * cluster's relevant blocks plus the affected blocks through the injected interface compile phase.
 * Results build up across clusters, and blocks already compiled are skipped in later clusters. A
 * block changed by preparation after an earlier cluster already prepared it raises an exception. A
 * preparation failure stops the walk at once with an abort result. Otherwise, the blocks whose
 * interface compile failed are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedEnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedNonModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Config;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases
{
   /// <summary>
   /// - Do object preparation
   /// - Generate block list for interface compile
   /// - Execute interface compile for cluster
   /// </summary>
   internal class ObjectPreparationAndInterfaceCompilePhase : IObjectPreparationAndInterfaceCompilePhase
   {
      private readonly IInterfaceCompilePhase m_InterfaceCompilePhase;

      private readonly IBlockChangedDetectorFactory m_BlockChangedDetectorFactory;

      private readonly IParallelMakeConfiguration m_Configuration;

      public ObjectPreparationAndInterfaceCompilePhase(IInterfaceCompilePhase interfaceCompilePhase,
         IBlockChangedDetectorFactory blockChangedDetectorFactory,
         IParallelMakeConfiguration configuration)
      {
         m_InterfaceCompilePhase = interfaceCompilePhase ?? throw new ArgumentNullException(nameof(interfaceCompilePhase));
         m_BlockChangedDetectorFactory = blockChangedDetectorFactory ?? throw new ArgumentNullException(nameof(blockChangedDetectorFactory));
         m_Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
      }

      public ObjectPreparationAndInterfaceCompilePhaseResult Execute(IBlockContainer blockContainer, IMakeContext context)
      {
         // A set of results compared by block id, so AddRange drops any result whose block id is
         // already present.
         HashSet<InterfaceCompileResult> interfaceCompileResults = new HashSet<InterfaceCompileResult>();

         // Filled after each cluster's stale-block check, so that a later cluster can detect that
         // it touched blocks prepared earlier.
         HashSet<IBlockInfo> preparedBlocks = new HashSet<IBlockInfo>();

         foreach (int clusterId in blockContainer.GetCluster())
         {
            List<IBlockInfo> blocksToPrepare = blockContainer.GetBlocksRelevantForMake(clusterId).ToList();

            // All tasks still run for every block of the cluster even after a failure; the flag
            // only reports the combined outcome afterwards.
            bool objectPreparationSuccess = ExecuteObjectPreparationForCluster(blocksToPrepare, blockContainer, context, out HashSet<IBlockInfo> addedOrChangedBlocks, out HashSet<BlockInfoId> removedBlocks);

            if (!objectPreparationSuccess)
            {
               // Clusters after the failing one are neither prepared nor compiled, and the failing
               // cluster itself is not compiled. The null list becomes an empty list in the
               // result.
               return new ObjectPreparationAndInterfaceCompilePhaseResult(true, null);
            }

            IEnumerable<BlockInfoId> added = addedOrChangedBlocks.Select(b => b.Id);
            IEnumerable<BlockInfoId> staleBlocks = added.Concat(removedBlocks); // in the later call to GetBlocksRelevantFor Make these blocks are contained so if they
            // were already prepared before this is definitely an error
            List<BlockInfoId> objectPreparationInterdependences = staleBlocks.Where((id) =>
            {
               return preparedBlocks.Any((b) => b.Id.Equals(id));
            }).ToList();
            if (objectPreparationInterdependences.Any())
            {
               string error = string.Join(Environment.NewLine, objectPreparationInterdependences.Select((b) => b.ToString()));
               throw new InvalidOperationException($"{error}");
            }

            // Blocks added or changed by preparation also count as prepared, so if a later cluster
            // reports them again, the method throws.
            foreach (IBlockInfo info in blocksToPrepare.Concat(addedOrChangedBlocks))
            {
               preparedBlocks.Add(info);
            }
            // Ids compiled in earlier clusters are passed in, so a block is interface-compiled at
            // most once across the whole walk.
            IEnumerable<IBlockInfo> blocksForInterfaceCompile = GenerateBlockListForInterfaceCompile(blockContainer, clusterId, addedOrChangedBlocks, removedBlocks, new HashSet<BlockInfoId>(interfaceCompileResults.Select(r => r.BlockInfo.Id)));

            List<InterfaceCompileResult> resultsForSingleCluster = ExecuteInterfaceCompileForCluster(blocksForInterfaceCompile);

            // Results only accumulate here; the only early exit is a failed preparation.
            interfaceCompileResults.AddRange(resultsForSingleCluster);
         }

         // Only failed compiles are reported. Successful ones are needed just for the skip set
         // passed to the block list generation.
         return new ObjectPreparationAndInterfaceCompilePhaseResult(false, interfaceCompileResults.Where(r => !r.SuccessfulCompile).Select(r => r.BlockInfo).ToList());
      }

      /// <summary>
      /// Combines two sources into one set: the container's interface-relevant blocks for this
      /// cluster, and the blocks added or changed by preparation. Each source drops ids that were
      /// removed or already compiled.
      /// </summary>
      private static IEnumerable<IBlockInfo> GenerateBlockListForInterfaceCompile(IReadOnlyBlockContainer blockContainer, int clusterId, IEnumerable<IBlockInfo> addedOrChangedBlocks,
                                                                              HashSet<BlockInfoId> removedBlocks, HashSet<BlockInfoId> interfaceCompiledBlocks)
      {
         // If both loops reach the same instance, the set keeps it only once.
         var blocksForInterfaceCompile = new HashSet<IBlockInfo>();

         // add blocks, which are relevant for make and where first interface complile have not take place, because of 3 scenarios:
         // (1) buildcfg change
         // (2) run of interface compile but failed
         // (3) block was removed and added again
         IEnumerable<IBlockInfo> blocksRelevantForInterfaceCompilePhase = blockContainer.GetBlocksRelevantForInterfaceCompilePhase(clusterId);

         foreach (IBlockInfo relevantBlock in blocksRelevantForInterfaceCompilePhase)
         {
            // Skipping removed ids matters because a block can be reported as added and removed in
            // the same preparation.
            if (removedBlocks.Contains(relevantBlock.Id) || interfaceCompiledBlocks.Contains(relevantBlock.Id))
            {
               continue;
            }

            blocksForInterfaceCompile.Add(relevantBlock);
         }

         // add changed blocks
         // since on their compile entities new environment is set AddEnviromentToCompileEntity
         // these entities have changed and a compile is needed
         foreach (IBlockInfo modifiedBlockInfo in addedOrChangedBlocks)
         {
            if (removedBlocks.Contains(modifiedBlockInfo.Id) || interfaceCompiledBlocks.Contains(modifiedBlockInfo.Id))
            {
               continue;
            }

            // Added or changed blocks are not filtered by cluster; the container's relevance check
            // alone decides whether they are included.
            if (blockContainer.IsBlockRelevantForInterfaceCompilePhase(modifiedBlockInfo))
            {
               blocksForInterfaceCompile.Add(modifiedBlockInfo);
            }
         }

         return blocksForInterfaceCompile;
      }

      private List<InterfaceCompileResult> ExecuteInterfaceCompileForCluster(IEnumerable<IBlockInfo> blocksForInterfaceCompile)
      {
         // The detector is held only while the compile runs and is disposed as soon as the results
         // are copied.
         using (IBlockChangedDetector unused = m_BlockChangedDetectorFactory.MonitorAndThrow("InterfaceCompilePhase")) // as long we have no tag generation we do not have block changes after interface compile
         {
            return m_InterfaceCompilePhase.Execute(blocksForInterfaceCompile).ToList();
         }
      }

      /// <summary>
      /// Runs environment-modifying tasks and then non-modifying tasks for each block in order.
      /// Container updates happen immediately through AddModifiedBlock and RemoveBlock, while the
      /// affected ids are collected for the caller. Returns false if any task failed or asked to
      /// abort.
      /// </summary>
      private bool ExecuteObjectPreparationForCluster(IEnumerable<IBlockInfo> blocksToPrepare, IBlockContainer blockContainer, IMakeContext context,
                                                      out HashSet<IBlockInfo> addedOrChangedBlocks, out HashSet<BlockInfoId> removedBlocks)
      {
         bool result = true;
         HashSet<IBlockInfo> tempAddedOrChangedBlocks = new HashSet<IBlockInfo>();
         HashSet<BlockInfoId> tempRemovedBlocks = new HashSet<BlockInfoId>();
         foreach (IBlockInfo blockInfoToPrepare in blocksToPrepare)
         {
            ICompileLogger compileLogger = context.Logger.GetOrCreateCompileLogger(blockInfoToPrepare.Name);
            // Changes are collected per block. The detector's created, changed and deleted lists
            // are read before it is disposed at the end of this using block.
            using (IBlockChangedDetector environmentModifyingDetector = m_BlockChangedDetectorFactory.Monitor(DetectorConfig.MakeLevel))
            {
               foreach (IBlockInfoBasedEnvironmentModifyingTask task in m_Configuration.PreCompileBlockInfoBasedEnvironmentModifyingTasks)
               {
                  EnvironmentModifyingMakeTaskResult taskResult = task.Execute(blockInfoToPrepare, compileLogger);
                  // A successful task that requests an abort still counts as a failure.
                  result &= (taskResult.Success && !taskResult.AbortMake);
                  taskResult.BlocksRelevantForMake.ForEach(b => AddModifiedBlock(b, blockContainer, tempAddedOrChangedBlocks));
                  taskResult.DeletedBlocks.ForEach(b => RemoveBlock(b, blockContainer, tempRemovedBlocks));
               }

               // Blocks touched by the tasks but not listed in their own results are picked up
               // here. Blocks listed in both places are added to the container again.
               environmentModifyingDetector.CreatedBlocks.ForEach(b => AddModifiedBlock(b, blockContainer, tempAddedOrChangedBlocks));
               environmentModifyingDetector.ChangedBlocks.ForEach(b => AddModifiedBlock(b, blockContainer, tempAddedOrChangedBlocks));
               environmentModifyingDetector.DeletedBlocks.ForEach(b => RemoveBlock(b, blockContainer, tempRemovedBlocks));
            }

            // The non-modifying tasks run under a detector that uses MakeLevelAndInterface
            // settings, opened separately for each block.
            using (m_BlockChangedDetectorFactory.MonitorAndThrow(DetectorConfig.MakeLevelAndInterface, "ObjectPreparationAndInterfaceCompilePhase"))
            {
               foreach (IBlockInfoBasedNonModifyingMakeTask task in m_Configuration.PreCompileBlockInfoBasedNonModifyingMakeTasks)
               {
                  MakeTaskResult taskResult = task.Execute(blockInfoToPrepare, compileLogger);
                  result &= (taskResult.Success && !taskResult.AbortMake);
               }
            }
         }

         // The out values are assigned only after every block has been processed, so the caller
         // always gets both sets, even when the result is false.
         addedOrChangedBlocks = tempAddedOrChangedBlocks;
         removedBlocks = tempRemovedBlocks;

         return result;
      }

      private static void AddModifiedBlock(IBlockInfo block, IBlockContainer container, HashSet<IBlockInfo> modifiedBlock)
      {
         // The container is updated before the block is recorded, so later lookups in this cluster
         // already see it.
         container.AddBlock(block, true, true);
         modifiedBlock.Add(block);
      }

      /// <summary>
      /// Mirrors AddModifiedBlock: the id is removed from the container and then recorded for the
      /// caller's filtering.
      /// </summary>
      private static void RemoveBlock(BlockInfoId id, IBlockContainer container, HashSet<BlockInfoId> modifiedBlock)
      {
         container.RemoveBlock(id);
         modifiedBlock.Add(id);
      }
   }
}
