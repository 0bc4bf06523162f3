namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeModel
{
    /// <summary>
    /// The make source entity, as its users call it.
    /// </summary>
    public interface IMakeSourceEntity
    {
    }
}
