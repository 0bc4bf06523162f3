/*
 * Compiles entity bodies by running body preparation and foreground compile on the calling thread
 * and queuing the background compile as a scheduler task. Compile creates one task record per
 * entity in input order and stores it in m_CompileTasks before any phase runs. FinishCompile then
 * works through that list front to back. It waits on each queued background task, decides the
 * outcome, logs it, notifies and advances progress. The scheduled task calls
 * FinalizeBackgroundCompile, which stores the background result and synchronizes it. FinishCompile
 * checks the flag set by that callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    internal class ParallelCompileStrategy : ICompileStrategy
    {
        #region Members

        /// <summary>
        /// Receives the background compile tasks; the wait handle it returns is what FinishCompile
        /// blocks on.
        /// </summary>
        private readonly IScheduler m_Scheduler;
        /// <summary>
        /// Shared between Compile and FinishCompile; FinishCompile empties it, so it is empty again
        /// after each Compile call returns normally.
        /// </summary>
        private readonly IList<ICompileTaskData> m_CompileTasks;
        private readonly ISharedCompileStrategyServices m_Services;

        #endregion

        #region Constructors

        public ParallelCompileStrategy(IScheduler scheduler, ISharedCompileStrategyServices services)
        {
            m_Scheduler = scheduler ?? throw new ArgumentNullException(nameof(scheduler));
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
            m_CompileTasks = new List<ICompileTaskData>();
        }

        #endregion

        #region ICompileStrategy

        public bool Compile(IProgress progress, IList<BodyCompileInputData> bodiesToCompile, ITiaCompileSession compileSession)
        {
            using (var entitiesToCompilePhase = progress.NextPhase("Compile", bodiesToCompile.Count))
            {
                var compileSuccessful = true;

                foreach (var data in bodiesToCompile)
                {
                    // Breaking here still reaches FinishCompile, so tasks already queued are
                    // awaited and reported; entities after the cancel point are not reported at
                    // all.
                    if (progress.UserCanceledCompile)
                    {
                        compileSuccessful = false;
                        break;
                    }

                    var entity = data.Entity;
                    var compileWorkflow = compileSession.CompilationServiceFactory.GetEntityCompileWorkflow(entity);

                    // The background choice is stored because FinishCompile needs it for entities
                    // that produced no compile result.
                    var compileTaskData = new CompileTaskData(data, entity)
                    {
                        ShouldExecuteBackgroundCompile = compileWorkflow.ShouldExecuteBackgroundCompile()
                    };

                    // The record is added before preparation so that entities failing a later
                    // phase are still reported by FinishCompile.
                    m_CompileTasks.Add(compileTaskData);

                    compileTaskData.BodyPreparationResult = m_Services.PerformBodyPreparationPhase(entity, compileSession);

                    if (compileTaskData.BodyPreparationResult == false)
                    {
                        continue;
                    }

                    // should execute foreground compile and result of foreground compile is not successful, no point of continuing background compile!
                    if (compileWorkflow.ShouldExecuteForegroundCompile() &&
                        (compileTaskData.ForegroundCompileResult = m_Services.PerformForegroundCompilePhase(entity, compileSession)) == false)
                    {
                        // The record keeps ForegroundCompileResult false and no wait handle, so
                        // FinishCompile reports it as failed without waiting.
                        continue;
                    }

                    // only queue task if the interface compile succeeded and the workflow selects background compile!
                    if (data.InterfaceCompileWasSuccessful == false || compileWorkflow.ShouldExecuteBackgroundCompile() == false)
                    {
                        continue;
                    }

                    // Reached only when preparation succeeded and the foreground compile either
                    // succeeded or was not required.
                    QueueBackgroundCompileTask(compileTaskData, compileSession);
                }

                // FinishCompile is evaluated first, so the task list is drained and every record
                // reported even when the loop was cancelled.
                return FinishCompile(entitiesToCompilePhase, m_CompileTasks, m_Services) && compileSuccessful;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// The compiler handle is created and the compile data prepared on the calling thread; only
        /// the compile itself runs in the scheduled task. The context passes
        /// FinalizeBackgroundCompile as the callback the task invokes when it finishes.
        /// </summary>
        private void QueueBackgroundCompileTask(ICompileTaskData compileTaskData, ITiaCompileSession compileSession)
        {
            var compilerHandle = m_Services.GetInitializedBackgroundCompilerHandle(compileSession, compileTaskData.CompileEntity);

            // Start background compile of the Body part
            var waitHandle = m_Scheduler.QueueTask(new ParallelCompileTaskProcessing(), new ParallelCompileTaskContext(compileTaskData, compilerHandle, FinalizeBackgroundCompile));
            if (waitHandle == null) 
            {
				throw new InvalidOperationException("QueueTask failed to return a IWaitHandle for entity " +
                    compileTaskData.CompileEntity.FullyQualifiedName + "!");
            }

            // Setting the handle is what makes IsBackgroundCompileTask true, so FinishCompile
            // waits only for tasks queued here.
            compileTaskData.WaitHandle = waitHandle;
        }

        /// <summary>
        /// Outcome rules in order. A failed preparation fails the entity. A timed-out background
        /// compile fails it with an internal error message. If any compile result exists, the
        /// results are combined. Otherwise the entity fails with a default error. For example,
        /// interface compile succeeded, foreground skipped (null) and background true gives true.
        /// Interface failed with foreground true gives false.
        /// </summary>
        private static bool FinishCompile(IProgressPhase progressPhase, IList<ICompileTaskData> compileTasks, ISharedCompileStrategyServices services)
        {
            var allEntitiesCompiledSuccessfully = true;
            // The limit applies to each wait separately, and the waits run one after another, so
            // the total waiting time can exceed it.
            var waitTime = new TimeSpan(0, 0, 15, 0); // 15 min

            while (compileTasks.Count > 0)
            {
                var compileTaskData = compileTasks.First();

                if (compileTaskData.IsBackgroundCompileTask)
                {
                    // Waiting happens in input order, so a fast task queued after a slow one is
                    // reported only after the slow one.
                    WaitAndSynchronizeBackgroundTask(compileTaskData, waitTime);
                }

                compileTasks.RemoveAt(0);

                bool compileSuccessful;

                if (compileTaskData.BodyPreparationResult == false)
                {
                    compileSuccessful = false;
                    services.LogResultAndUpdateMakeState(compileTaskData.CompileEntity, false);
                }
                else if (compileTaskData.BackgroundCompileTimeExceeded)
                {
                    // A background result that arrives after the timeout is ignored; the entity
                    // counts as failed.
                    compileSuccessful = false;
                    services.LogInternalCompileError(compileTaskData.CompileEntity);
                }
                else if (compileTaskData.ForegroundCompileResult != null || compileTaskData.BackgroundCompileResult != null)
                {
                    // A skipped phase has a null result and is treated as passed; the interface
                    // compile result always takes part.
                    compileSuccessful = compileTaskData.Data.InterfaceCompileWasSuccessful &&
                             (compileTaskData.ForegroundCompileResult ?? true) &&
                             (compileTaskData.BackgroundCompileResult ?? true);

                    services.LogResultAndUpdateMakeState(compileTaskData.CompileEntity, compileSuccessful);
                }
                else
                {
                    // No phase produced a result. The default error is logged unless a background
                    // compile was wanted and was skipped because the interface compile failed.
                    // Either way the entity fails.
                    if (compileTaskData.ShouldExecuteBackgroundCompile == false || 
                        compileTaskData.Data.InterfaceCompileWasSuccessful)
                    {
                        services.LogResultAndUpdateMakeState(compileTaskData.CompileEntity, false, logDefaultError: true);
                    }
                    compileSuccessful = false;
                }

                allEntitiesCompiledSuccessfully &= compileSuccessful;

                // Called once per record, whatever the outcome, after the make state has been
                // updated.
                services.NotifyOnMake.OnFinishedBlockCompile(compileTaskData.Data.IecplObject, compileSuccessful);

                progressPhase.UpdateProgress(compileTaskData.CompileEntity.FullyQualifiedName);
            }
            return allEntitiesCompiledSuccessfully;
        }

        /// <summary>
        /// Marks a timed-out task as such; otherwise throws if the finish callback has not set the
        /// synchronized flag.
        /// </summary>
        private static void WaitAndSynchronizeBackgroundTask(ICompileTaskData compileTaskData, TimeSpan waitTime)
        {
            // A false return is treated as a timeout. A signalled handle whose callback has not
            // completed synchronization is an inconsistent state and throws.
            if (compileTaskData.WaitHandle.WaitOne(waitTime) == false)
            {
                compileTaskData.BackgroundCompileTimeExceeded = true;
            }
            else if (compileTaskData.BackgroundCompileSynchronizeExecuted == false)
            {
                throw new InvalidOperationException("CompileTask for Entity " + compileTaskData.CompileEntity.FullyQualifiedName + " was not yet synchronized!");
            }
        }

        /// <summary>
        /// Runs from the background task's Finish step. The result is stored first and the flag is
        /// set last, so the flag is true only after Synchronize has returned. If Synchronize
        /// throws, the flag stays false.
        /// </summary>
        private void FinalizeBackgroundCompile(ICompileTaskData data, ICompilerHandle compileHandle, CompileResult compileResult)
        {
            var compileLogger = m_Services.ParallelMakeLogger.GetOrCreateCompileLogger(compileResult.CompiledEntity);
            data.BackgroundCompileResult = compileResult.CompileSuccessful;

            var synchronizer = compileHandle.CreateSynchronizer(compileLogger, compileResult);
            synchronizer.Synchronize();
            data.BackgroundCompileSynchronizeExecuted = true;
        }

        #endregion

        #region Nested

        /// <summary>
        /// Result fields are nullable so that null can mean that the phase was not run, which
        /// FinishCompile handles separately from false.
        /// </summary>
        private class CompileTaskData : ICompileTaskData
        {
            public bool BodyPreparationResult { get; set; }
            public bool? ForegroundCompileResult { get; set; }

            public bool? BackgroundCompileResult { get; set; }
            public bool BackgroundCompileSynchronizeExecuted { get; set; }

            public bool BackgroundCompileTimeExceeded { get; set; }

            /// <summary>
            /// True only after QueueBackgroundCompileTask has stored the scheduler's wait handle.
            /// </summary>
            public bool IsBackgroundCompileTask => WaitHandle != null;

            public bool ShouldExecuteBackgroundCompile { get; set; }

            public IWaitHandle WaitHandle { get; set; }

            public BodyCompileInputData Data { get; }

            /// <inheritdoc />
            public ICompileEntity CompileEntity { get; }

            /// <summary>The block of the input data.</summary>
            public Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject IecplObject => Data.IecplObject;

            public CompileTaskData(BodyCompileInputData data, ICompileEntity compileEntity)
            {
                Data = data ?? throw new ArgumentNullException(nameof(data));
                CompileEntity = compileEntity ?? throw new ArgumentNullException(nameof(compileEntity));
            }
        }
        #endregion
    }
}
