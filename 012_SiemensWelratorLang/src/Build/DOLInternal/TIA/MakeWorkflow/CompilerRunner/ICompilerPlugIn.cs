namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compiler plug in, as its users call it.
    /// </summary>
    public interface ICompilerPlugIn
    {
    }
}
