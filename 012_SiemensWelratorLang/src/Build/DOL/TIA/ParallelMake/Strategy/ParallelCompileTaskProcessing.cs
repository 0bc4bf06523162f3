/*
 * Scheduler task that runs one background compile. Run casts the context, calls the compiler held
 * by its handle and keeps the result. Finish passes that result with the context's task data and
 * handle to the context's callback. Prepare is not supported and throws.
 */
using System;
using System.Threading;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    internal class ParallelCompileTaskProcessing : IBackgroundTask
    {
        #region Members

        /// <summary>
        /// Carries the result from Run to Finish and holds only one, so each queued compile needs
        /// its own instance.
        /// </summary>
        private CompileResult m_CompileResult;

        #endregion

        #region IBackgroundTask

        PrepareOption IBackgroundTask.PrepareOption => PrepareOption.SynchronousPrepareAndFinish;
        bool IBackgroundTask.DoFinish => true;

        void IBackgroundTask.Prepare(object context)
        {
            // The task declares its prepare option and the Prepare step throws, so the scheduler
            // is not expected to call it.
            throw new NotSupportedException("Prepare is not supported by the background compile task."); // should never be called!
        }

        void IBackgroundTask.Run(object context, CancellationToken cancellationToken)
        {
            var compileContext = (IParallelCompileTaskContext)context;
            m_CompileResult = compileContext.CompilerHandle.Compiler.Compile();
        }

        void IBackgroundTask.Finish(object context)
        {
            var compileContext = (IParallelCompileTaskContext)context;
            compileContext.LogAndSynchronizeResultAction(
                compileContext.CompileTaskData, 
                compileContext.CompilerHandle, 
                m_CompileResult);
        }

        /// <summary>
        /// Never returns normally; it rethrows the background exception wrapped together with the
        /// entity's fully qualified name.
        /// </summary>
        bool IBackgroundTask.HandleBackgroundException(object context, Exception exception)
        {
            var compileContext = (IParallelCompileTaskContext) context;
            throw new InvalidOperationException("Crash in background compile ob block: " +
                compileContext.CompileTaskData.CompileEntity.FullyQualifiedName, exception);
        }
        #endregion
    }
}
