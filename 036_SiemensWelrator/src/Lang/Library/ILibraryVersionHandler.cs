namespace Siemens.Welrator.Lang.Library
{
    /// <summary>
    /// The library version handler, as its users call it.
    /// </summary>
    public interface ILibraryVersionHandler
    {
    }
}
