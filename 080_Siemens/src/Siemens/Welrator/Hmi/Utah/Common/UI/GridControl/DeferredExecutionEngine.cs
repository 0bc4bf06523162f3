/*
 * Runs grid rebuild requests either at once or, while a task holds the exclusive lock, by queueing
 * them and draining the queue from a 50 ms Windows Forms timer. A queued request is merged into
 * the last queued task when CombineTask allows it, so a burst of rebuilds for one grid becomes a
 * single task. Each task runs between RequestExclusiveExecution and ReleaseExclusiveExecution, so
 * rebuilds requested while a task is running are queued instead of nested.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl {
   internal class RebuildTask : GridTask
   {
      protected RebuildModes rebuildMode;

      public RebuildTask(IDeferredMethods grid, RebuildModes rebuildMode)
         :
            base(grid)
      {
         this.rebuildMode = rebuildMode;
      }

      #region Inherited functions
      //---------------------------------------------------------------------------

      public override void ExecuteTask()
      {
         grid.DeferredRebuild(rebuildMode);
      }

      public override bool CombineTask(GridTask task)
      {
         bool combined = base.CombineTask(task);

         if (combined)
         {
            RebuildTask rbtask = (RebuildTask)task;

            // A task that rebuilds in one direction only leaves the other axis alone, so it counts
            // as keeping that axis's scroll position. The merged task keeps a position only when
            // both tasks keep it.
            RebuildModes mode1scroll = rebuildMode & RebuildModes.KeepBoth;
            if ((rebuildMode & RebuildModes.BothDirections) == RebuildModes.Vertically)
               mode1scroll |= RebuildModes.KeepLeftColumn;
            else if ((rebuildMode & RebuildModes.BothDirections) == RebuildModes.Horizontally)
               mode1scroll |= RebuildModes.KeepTopRow;

            RebuildModes mode2scroll = rbtask.rebuildMode & RebuildModes.KeepBoth;
            if ((rbtask.rebuildMode & RebuildModes.BothDirections) == RebuildModes.Vertically)
               mode2scroll |= RebuildModes.KeepLeftColumn;
            else if ((rbtask.rebuildMode & RebuildModes.BothDirections) == RebuildModes.Horizontally)
               mode2scroll |= RebuildModes.KeepTopRow;

            // & binds tighter than |, so the old keep bits are cleared and replaced by the
            // intersection of the two.
            rebuildMode = rebuildMode & ~RebuildModes.KeepBoth | mode1scroll & mode2scroll;

            // Direction, Forced and the other request bits (cache rebuild, edit mode, column) are
            // unioned. KeepChanges and KeepSelection survive only when both tasks hold them.
            rebuildMode |= rbtask.rebuildMode & RebuildModes.BothDirections;
            rebuildMode |= rbtask.rebuildMode & RebuildModes.Forced;
            rebuildMode |= rbtask.rebuildMode & (RebuildModes.RebuildCaches | RebuildModes.KeepEditMode | RebuildModes.SetColumn);
            rebuildMode &= rbtask.rebuildMode | ~RebuildModes.KeepChanges;
            rebuildMode &= rbtask.rebuildMode | ~RebuildModes.KeepSelection;
         }

         return combined;
      }
      //---------------------------------------------------------------------------
      #endregion Inherited functions
   }


   public class DeferredExecutionEngine : IDisposable
   {
      private const int deferredExecutionIntervalMs = 50; // 20 times a second should be enough.

      protected Timer timer;

      private int lockCount;

      protected Timer Timer
      {
         get
         {
            if (timer == null)
            {
               timer = new Timer();
               timer.Interval = deferredExecutionIntervalMs;
               timer.Tick += OnTimerTick;
            }
            return timer;
         }
      }

      protected void OnTimerTick(Object sender, EventArgs args)
      {
         // Stopping first prevents re-entrant ticks while tasks run. The timer is restarted if
         // tasks remain, for example because the exclusive lock was still held.
         Timer.Stop();
         try
            {ExecuteTasks();}
         finally
         {
            if (!TaskQueueEmpty)
            {
               Timer.Enabled = true;
            }
         }
      }

      protected bool TaskQueueEmpty
      {
         get { lock (this) { return taskQueue.Count == 0; } }
      }

      internal GridTask Last
      {
         get
         {
            lock (this)
            {
               GridTask lastTask = null;
               if (!TaskQueueEmpty)
                  lastTask = (GridTask) taskQueue[taskQueue.Count - 1];
               return lastTask;
            }
         }
      }

      /// <returns>Value indicating if task was queued for execution.</returns>
      internal bool QueueTaskIfNeeded(GridTask task)
      {
         bool queued = false;
         // Returns false when nothing blocks execution, leaving the caller to run the task itself.
         if (!ExecutionAllowed)
         {
            QueueTask(task);
            lock (this)
            {
               if (!Timer.Enabled)
               {
                  Timer.Start();
               }
            }

            queued = true;
         }
         return queued;
      }

      internal void QueueTask(GridTask task)
      {
         lock (this)
         {
            if (!TaskQueueEmpty)
            {
               // Only the last queued task is tried for a merge, so the order of requests is kept.
               if (!Last.CombineTask(task))
                  taskQueue.Add(task);
            }
            else
            {
               taskQueue.Add(task);
            }
         }
      }

      protected void UnqueueTask()
      {
         lock (this)
         {
            if (!TaskQueueEmpty)
               taskQueue.RemoveAt(0);
         }
      }

      protected void ExecuteTasks()
      {
         while (ExecutionAllowed && !TaskQueueEmpty)
         {
            // The running task stays at the head of the queue until it finishes, and it is removed
            // even if it throws.
            GridTask executingTask = (GridTask) taskQueue[0];
            
            RequestExclusiveExecution();
            
            try
            {
               executingTask.ExecuteTask();
            }
            finally
            {
               ReleaseExclusiveExecution();

               UnqueueTask();
            }
         }
      }

      public void RequestExclusiveExecution()
      {
         lock (this)
         {
            lockCount++;
         }
      }

      public void ReleaseExclusiveExecution()
      {
         lock (this)
         {
            lockCount--;
            // Clamping keeps extra releases from driving the count negative, which would block
            // execution permanently.
            if (lockCount < 0)
               lockCount = 0;
         }
      }

      protected bool ExecutionAllowed
      {
         get { lock (this) { return lockCount == 0; } }
      }

      internal void ExecuteRebuild(IDeferredMethods grid, RebuildModes mode)
      {
         // lock(this) is reentrant for the same thread, so the nested locks in the calls below do
         // not block.
         lock (this)
         {
            RebuildTask task = new RebuildTask(grid, mode);
            if (!QueueTaskIfNeeded(task))
            {
               RequestExclusiveExecution();
               try { task.ExecuteTask(); }
               finally { ReleaseExclusiveExecution(); }
            }
         }
      }

      public void Dispose()
      {
         if (timer != null)
         {
            timer.Stop();
            timer.Tick -= OnTimerTick;
            timer.Dispose();
            timer = null;
         }
      }

      protected ArrayList taskQueue = new ArrayList();
   }
}
