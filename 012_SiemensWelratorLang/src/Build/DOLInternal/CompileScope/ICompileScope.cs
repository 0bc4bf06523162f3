namespace Siemens.Welrator.Lang.Build.DOLInternal.CompileScope
{
    /// <summary>
    /// The compile scope, as its users call it.
    /// </summary>
    public interface ICompileScope
    {
    }
}
