/*
 * Compiles entity bodies one after another on the calling thread, using the same phases and
 * outcome rules as the parallel strategy. Each entity's outcome is logged, notified and added to
 * progress before the next one starts. Failed preparation or foreground compile is reported at
 * once through ReportFailedCompile. Cancellation returns immediately without reporting the
 * remaining entities.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    internal class SequentialCompileStrategy : ICompileStrategy
    {
        #region Members

        private readonly ISharedCompileStrategyServices m_Services;

        #endregion

        #region Constructors

        public SequentialCompileStrategy(ISharedCompileStrategyServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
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
                    if (progress.UserCanceledCompile)
                    {
                        // Unlike the parallel strategy, nothing further is logged or notified for
                        // the entities not yet compiled.
                        return false;
                    }

                    // Null marks a phase that did not run; the outcome check treats it differently
                    // from false.
                    bool? foregroundCompileSuccessfull = null;
                    bool? backgroundCompileSuccessfull = null;

                    var compileEntity = data.Entity;

                    var bodyPreparationSuccessfull = m_Services.PerformBodyPreparationPhase(compileEntity, compileSession);

                    if (bodyPreparationSuccessfull == false)
                    {
                        ReportFailedCompile(entitiesToCompilePhase, compileEntity);
                        compileSuccessful = false;
                        continue;
                    }

                    var compileWorkflow = compileSession.CompilationServiceFactory.GetEntityCompileWorkflow(compileEntity);

                    if (compileWorkflow.ShouldExecuteForegroundCompile())
                    {
                        foregroundCompileSuccessfull = m_Services.PerformForegroundCompilePhase(compileEntity, compileSession);
                        if (foregroundCompileSuccessfull == false)
                        {
                            ReportFailedCompile(entitiesToCompilePhase, compileEntity);
                            compileSuccessful = false;
                            continue;
                        }
                    }

                    // The background compile runs only when the interface compile succeeded and
                    // the workflow asks for it.
                    if (data.InterfaceCompileWasSuccessful && 
                        compileWorkflow.ShouldExecuteBackgroundCompile())
                    {
                        backgroundCompileSuccessfull = PerformBackgroundCompile(compileEntity, compileSession);
                    }

                    var isSuccessful = false;
                    // For example, a successful interface compile with foreground true and
                    // background skipped gives true. With the interface failed, any result gives
                    // false.
                    if (foregroundCompileSuccessfull != null || backgroundCompileSuccessfull != null)
                    {
                        isSuccessful = data.InterfaceCompileWasSuccessful &&
                             (foregroundCompileSuccessfull ?? true) && (backgroundCompileSuccessfull ?? true);

                        m_Services.LogResultAndUpdateMakeState(compileEntity, isSuccessful);
                    }
                    else if (compileWorkflow.ShouldExecuteBackgroundCompile() == false || data.InterfaceCompileWasSuccessful)
                    {
                        // Nothing was compiled, so the default error is logged unless the
                        // background compile was wanted but was blocked by a failed interface
                        // compile. In both cases isSuccessful stays false.
                        m_Services.LogResultAndUpdateMakeState(compileEntity, false, logDefaultError: true);
                    }

                    // Entities stopped by a failed preparation or foreground compile already set
                    // the overall result to false before continuing.
                    compileSuccessful &= isSuccessful;

                    m_Services.NotifyOnMake.OnFinishedBlockCompile(data.IecplObject, isSuccessful);

                    entitiesToCompilePhase.UpdateProgress(compileEntity.FullyQualifiedName);
                }

                return compileSuccessful;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Advances progress, marks the body out of date without the default message, and notifies
        /// with a failed result.
        /// </summary>
        private void ReportFailedCompile(IProgressPhase progressPhase, ICompileEntity entity)
        {
            progressPhase.UpdateProgress(entity.FullyQualifiedName);

            m_Services.LogResultAndUpdateMakeState(entity, false);
            m_Services.NotifyOnMake.OnFinishedBlockCompile(m_Services.GetIecplObject(entity), false);
        }

        /// <summary>
        /// Runs the compile and synchronization inline, in the same order as the parallel task and
        /// its callback. It returns the result only after Synchronize has returned.
        /// </summary>
        private bool PerformBackgroundCompile(ICompileEntity compileEntity, ITiaCompileSession compileSession)
        {
            var compilerHandle = m_Services.GetInitializedBackgroundCompilerHandle(compileSession, compileEntity);

            var compileResult = compilerHandle.Compiler.Compile();
            var compileLogger = m_Services.ParallelMakeLogger.GetOrCreateCompileLogger(compileResult.CompiledEntity);

            var synchronizer = compilerHandle.CreateSynchronizer(compileLogger, compileResult);
            synchronizer.Synchronize();

            return compileResult.CompileSuccessful;
        }

        #endregion
    }
}
