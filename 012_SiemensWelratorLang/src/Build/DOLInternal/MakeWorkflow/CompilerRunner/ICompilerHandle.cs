/*
 * Pairs an entity's compiler with its result handling. Compile on Compiler yields a CompileResult,
 * which is then passed with a compile logger to CreateSynchronizer.
 */
using Siemens.Welrator.Lang.BlockHandling.DOL.Compile;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compiler handle, as its users call it.
    /// </summary>
    public interface ICompilerHandle
    {
        IEntityCompiler Compiler { get; }

        ICompileResultSynchronizer CreateSynchronizer(Build.DOLInternal.MakeWorkflow.Logging.ICompileLogger logger, EntityCompiler.CompileResult compileResult);
    }
}
