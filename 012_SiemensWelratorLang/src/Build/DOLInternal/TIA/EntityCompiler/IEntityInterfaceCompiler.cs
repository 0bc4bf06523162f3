namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler
{
    /// <summary>
    /// The entity interface compiler, as its users call it.
    /// </summary>
    public interface IEntityInterfaceCompiler
    {
        /// <summary>Compiles the entity's interface (checking and adapting its idents where asked); whether it succeeded.</summary>
        bool Compile(bool executeCheckAndAdapt, Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging.ICompileLogger compileLogger, bool rebuildAll, bool resetExtensionMemory);
    }
}
