namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compiler handle, as its users call it.
    /// </summary>
    public interface ICompilerHandle
    {
    }
}
