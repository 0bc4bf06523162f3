namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compile session, as its users call it.
    /// </summary>
    public interface ICompileSession
    {
    }
}
