namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler
{
    /// <summary>
    /// The entity foreground compiler, as its users call it.
    /// </summary>
    public interface IEntityForegroundCompiler
    {
    }
}
