using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compilation service factory, as its users call it.
    /// </summary>
    public interface ICompilationServiceFactory
    {
        ICompilerHandle CreateEntityCompiler(ICompileEntity compileEntity, ICompileSession compileSession);
    }
}
