namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The entity compiler, as its users call it.
    /// </summary>
    public interface IEntityCompiler
    {
        /// <summary>Compiles the entity (in the background) and gives the result to be synchronized.</summary>
        Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler.CompileResult Compile();
    }
}
