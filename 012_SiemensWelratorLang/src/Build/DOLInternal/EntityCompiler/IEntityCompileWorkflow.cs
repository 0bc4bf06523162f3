namespace Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler
{
    /// <summary>
    /// The entity compile workflow, as its users call it.
    /// </summary>
    public interface IEntityCompileWorkflow
    {
    }
}
