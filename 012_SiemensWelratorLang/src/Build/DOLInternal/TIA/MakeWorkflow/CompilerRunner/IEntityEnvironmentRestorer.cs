namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The entity environment restorer, as its users call it.
    /// </summary>
    public interface IEntityEnvironmentRestorer
    {
    }
}
