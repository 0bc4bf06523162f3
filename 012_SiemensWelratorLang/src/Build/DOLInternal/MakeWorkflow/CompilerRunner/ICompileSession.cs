namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compile session, as its users call it (released when disposed).
    /// </summary>
    public interface ICompileSession : System.IDisposable
    {
    }
}
