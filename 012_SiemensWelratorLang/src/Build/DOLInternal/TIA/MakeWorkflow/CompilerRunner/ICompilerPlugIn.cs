/*
 * Creates, for one compile entity, each piece of its compile: the background code compiler, the
 * interface compiler, the result synchronizer, the workflow that decides which compile steps run,
 * the environment restorer, the body preparer and the foreground compiler.
 */
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;

namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compiler plug in, as its users call it.
    /// </summary>
    public interface ICompilerPlugIn
    {
        /// <summary>
        /// Only the code compiler is tied to a compile session; the other creators need just the
        /// entity.
        /// </summary>
        IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity, ICompileSession compileSession);

        IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity);

        /// <summary>
        /// Takes the CompileResult that the code compiler's Compile returned, along with the logger
        /// its messages go to.
        /// </summary>
        ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger logger, ICompileEntity compileEntity, CompileResult compileResult);

        IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity);

        IEntityEnvironmentRestorer CreateEnvironmentRestorer(ICompileEntity compileEntity);

        IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity);

        IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity);
    }
}
