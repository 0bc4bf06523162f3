namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compilation service factory, as its users call it.
    /// </summary>
    public interface ICompilationServiceFactory
    {
    }
}
