namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel
{
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;

    /// <summary>
    /// The entity compiler factory, as its users call it: makes the compiler of an entity for a compile session.
    /// </summary>
    public interface IEntityCompilerFactory
    {
        ICompilerHandle CreateEntityCompiler(ICompileEntity entity, ICompileSession compileSession);
    }
}
