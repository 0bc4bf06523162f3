/*
 * Carries everything a scheduled background compile needs: the task record it reports into, the
 * initialized compiler handle, and the callback that logs and synchronizes the result. All three
 * are required, and the constructor throws ArgumentNullException for any null argument.
 */
using System;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    internal class ParallelCompileTaskContext : IParallelCompileTaskContext
    {
        #region IParallelCompileTaskContext

        /// <summary>
        /// Invoked by the background task's Finish step with this context's task data, compiler
        /// handle and the compile result.
        /// </summary>
        public Action<ICompileTaskData, ICompilerHandle, CompileResult> LogAndSynchronizeResultAction { get; }

        public ICompileTaskData CompileTaskData { get; }

        public ICompilerHandle CompilerHandle { get; }
        #endregion

        #region Constructors

        public ParallelCompileTaskContext(ICompileTaskData compileTaskData, ICompilerHandle compilerHandle, Action<ICompileTaskData, ICompilerHandle, CompileResult> logAndSynchronizeResultAction)
        {
            CompileTaskData = compileTaskData ?? throw new ArgumentNullException(nameof(compileTaskData));
            CompilerHandle = compilerHandle ?? throw new ArgumentNullException(nameof(compilerHandle));
            LogAndSynchronizeResultAction = logAndSynchronizeResultAction ?? throw new ArgumentNullException(nameof(logAndSynchronizeResultAction));
        }

        #endregion
    }
}
