/*
 * Runs the global make tasks that precede compilation, in two stages under one progress phase.
 * First, environment-modifying tasks run in order while a MakeLevel detector watches; each task's
 * added and deleted blocks go into the container at once, and after the last task the detector's
 * created, deleted and changed blocks are applied as well. Second, non-modifying tasks run under
 * MonitorAndThrow with MakeLevelAndInterface, each executed only after a successful Init. Success
 * is the AND of every result seen, and any AbortMake returns at once with abort set, skipping all
 * remaining tasks.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases {
   /// <summary>
   /// Success and AbortMake are independent: (false, false) is a failure the workflow continues
   /// past, (false, true) stops it.
   /// </summary>
   internal class EnvironmentPreparationPhaseResult {
      public EnvironmentPreparationPhaseResult(bool success, bool abortMake) {
         Success = success;
         AbortMake = abortMake;
      }

      public bool Success { get; }

      public bool AbortMake { get; }
   }

   internal class EnvironmentPreparationPhase : IEnvironmentPreparationPhase {

      readonly IGlobalNonModifyingMakeTask[] m_GlobalNonModifyingTasks;
      readonly IGlobalEnvironmentModifyingTask[] m_GlobalEnvironmentModifyingTasks;
      private readonly IMakeContext m_MakeContext;

      private readonly IBlockChangedDetectorFactory m_BlockChangedDetectorFactory;

      public EnvironmentPreparationPhase(
         IMakeContext ctx,
         IBlockChangedDetectorFactory blockChangedDetectorFactory,
         System.Collections.Generic.IEnumerable<IGlobalEnvironmentModifyingTask> globalEnvironmentModifyingTasks,
         System.Collections.Generic.IEnumerable<IGlobalNonModifyingMakeTask> globalNonModifyingTasks
      ) {

         m_MakeContext = ctx ?? throw new ArgumentNullException(nameof(ctx));
         m_BlockChangedDetectorFactory = blockChangedDetectorFactory ?? throw new ArgumentNullException(nameof(blockChangedDetectorFactory));
         // The task sequences are copied into arrays once, fixing their order; a null sequence
         // throws.
         m_GlobalNonModifyingTasks = globalNonModifyingTasks?.ToArray() ?? throw new ArgumentNullException(nameof(globalNonModifyingTasks));
         m_GlobalEnvironmentModifyingTasks = globalEnvironmentModifyingTasks?.ToArray() ?? throw new ArgumentNullException(nameof(globalEnvironmentModifyingTasks));
      }

      public EnvironmentPreparationPhaseResult Execute(IBlockContainer blockContainer, IProgress progress) {
         if(blockContainer == null) {
            throw new ArgumentNullException(nameof(blockContainer));
         }
         if(progress == null) {
            throw new ArgumentNullException(nameof(progress));
         }

         // Starts true, so a phase with no tasks at all reports success.
         bool env_success = true;
         // Global Environment Modifying Tasks
         using(progress.NextPhase("Prepare Environment", 0)) {

            using(var blockChangedDetector = m_BlockChangedDetectorFactory.Monitor(DetectorConfig.MakeLevel)) {

               foreach(IGlobalEnvironmentModifyingTask globalEnvModifyingTask in m_GlobalEnvironmentModifyingTasks) {

                  EnvironmentModifyingMakeTaskResult taskResult = globalEnvModifyingTask.Execute(blockContainer, m_MakeContext);

                  // With &= one failed task keeps the result false, but without AbortMake the next
                  // task still runs.
                  env_success &= taskResult.Success;

                  // Returning here disposes the detector without applying its changes, so blocks
                  // touched by earlier tasks but not reported in their results never reach the
                  // container.
                  if(taskResult.AbortMake) {
                     return new EnvironmentPreparationPhaseResult(env_success, true);
                  }

                  // Blocks added by tasks are passed with true, unlike the post compile blocks,
                  // which use false.
                  taskResult.BlocksRelevantForMake.ForEach(b => blockContainer.AddBlock(b, true));                           // environment modifying global tasks are allowed to add new blocks into the container
                  taskResult.DeletedBlocks.ForEach(blockContainer.RemoveBlock);                                 // or remove existing ones
               }

               // Picks up creations, deletions and changes the tasks made without reporting them;
               // changed blocks are added back with true just like new ones.
               blockChangedDetector.CreatedBlocks.ForEach(b => blockContainer.AddBlock(b, true));
               blockChangedDetector.DeletedBlocks.ForEach(blockContainer.RemoveBlock);
               blockChangedDetector.ChangedBlocks.ForEach(b => blockContainer.AddBlock(b, true));
            }

            using (m_BlockChangedDetectorFactory.MonitorAndThrow(DetectorConfig.MakeLevelAndInterface, "EnvironmentPreparationPhase")) {


               foreach (IGlobalNonModifyingMakeTask globalNonModifyingMakeTask in m_GlobalNonModifyingTasks) {
                  MakeTaskResult taskInitResult = globalNonModifyingMakeTask.Init(m_MakeContext);
                  env_success &= taskInitResult.Success;
                  if (taskInitResult.AbortMake) {
                     return new EnvironmentPreparationPhaseResult(env_success, true);
                  }

                  // A failed Init without abort skips this task's Execute, leaves the phase result
                  // false, and moves on to the next task.
                  if (taskInitResult.Success) {
                     MakeTaskResult taskExecuteResult = globalNonModifyingMakeTask.Execute(blockContainer, m_MakeContext);
                     env_success &= taskExecuteResult.Success;
                     if (taskExecuteResult.AbortMake) {
                        return new EnvironmentPreparationPhaseResult(env_success, true);
                     }
                  }
               }
            }
         }

         // Reached only when no task requested an abort; the success value reflects every Init and
         // Execute that ran.
         return new EnvironmentPreparationPhaseResult(env_success, false);
      }
   }
}
