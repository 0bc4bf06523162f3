namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// The library version export strategy, as its users call it.
    /// </summary>
    public interface ILibraryVersionExportStrategy
    {
    }
}
