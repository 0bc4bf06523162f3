namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The entity compiler, as its users call it.
    /// </summary>
    public interface IEntityCompiler
    {
    }
}
