namespace Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler
{
    /// <summary>
    /// Which compile steps an entity goes through: the foreground compile and the background compile.
    /// </summary>
    public interface IEntityCompileWorkflow
    {
        bool ShouldExecuteForegroundCompile();

        bool ShouldExecuteBackgroundCompile();
    }
}
