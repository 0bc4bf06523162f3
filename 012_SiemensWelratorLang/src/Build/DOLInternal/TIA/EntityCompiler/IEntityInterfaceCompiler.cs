namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler
{
    /// <summary>
    /// The entity interface compiler, as its users call it.
    /// </summary>
    public interface IEntityInterfaceCompiler
    {
    }
}
