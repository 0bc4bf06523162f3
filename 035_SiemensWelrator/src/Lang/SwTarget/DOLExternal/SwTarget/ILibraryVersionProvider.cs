namespace Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget
{
    /// <summary>
    /// The library version provider, as its users call it.
    /// </summary>
    public interface ILibraryVersionProvider
    {
    }
}
