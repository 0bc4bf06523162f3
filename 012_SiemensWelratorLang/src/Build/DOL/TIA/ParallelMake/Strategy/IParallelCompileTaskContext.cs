/*
 * Bundles one task's compile data and compiler handle with a callback that takes both plus a
 * CompileResult to log and synchronize the result.
 */
using System;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    internal interface IParallelCompileTaskContext
    {
        ICompileTaskData CompileTaskData { get; }

        ICompilerHandle CompilerHandle { get; }

        Action<ICompileTaskData, ICompilerHandle, CompileResult> LogAndSynchronizeResultAction { get; }
    }
}
