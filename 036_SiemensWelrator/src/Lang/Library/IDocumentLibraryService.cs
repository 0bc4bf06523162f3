namespace Siemens.Welrator.Lang.Library
{
    /// <summary>
    /// The document library service, as its users call it.
    /// </summary>
    public interface IDocumentLibraryService
    {
    }
}
