using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compilation service factory, as its users call it.
    /// </summary>
    public interface ICompilationServiceFactory
    {
        ICompilerHandle CreateEntityCompiler(ICompileEntity compileEntity, ICompileSession compileSession);

        // The entity services its implementers create and the make workflow asks for.
        Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler.IEntityInterfaceCompiler CreateEntityInterfaceCompiler(ICompileEntity compileEntity);
        Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler.IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity);
        Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler.IEntityEnvironmentRestorer CreateEntityEnvironmentRestorer(ICompileEntity compileEntity);
        Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler.IEntityBodyPreparer CreateEntityBodyPreparer(ICompileEntity compileEntity);
        Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler.IEntityForegroundCompiler CreateEntityForegroundCompiler(ICompileEntity compileEntity);
    }
}
