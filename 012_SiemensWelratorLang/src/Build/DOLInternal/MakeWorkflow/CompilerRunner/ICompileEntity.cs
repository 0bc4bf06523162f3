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
    }
}
