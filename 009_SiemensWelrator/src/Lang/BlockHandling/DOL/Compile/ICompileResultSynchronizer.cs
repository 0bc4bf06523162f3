namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compile result synchronizer, as its users call it.
    /// </summary>
    public interface ICompileResultSynchronizer
    {
        void Synchronize();
    }
}
