namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The compile entity, as its users call it.
    /// </summary>
    public interface ICompileEntity
    {
    }
}
