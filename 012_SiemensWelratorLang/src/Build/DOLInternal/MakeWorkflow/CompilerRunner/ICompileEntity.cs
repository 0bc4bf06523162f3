namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compile entity, as its users call it: what the build compiles as one, by its full name and the type of
    /// entity (which picks the compiler plug-in).
    /// </summary>
    public interface ICompileEntity
    {
        string FullyQualifiedName { get; }

        string EntityType { get; }

        /// <summary>The stage the entity is built in: entities of a lower order are built first.</summary>
        int GeneratorOrder { get; }
    }
}
