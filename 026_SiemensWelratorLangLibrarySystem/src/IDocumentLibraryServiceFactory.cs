namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Creates the document library service of a working context once and loads the library
    /// documents of further working contexts into a service created before.
    /// </summary>
    public interface IDocumentLibraryServiceFactory
    {
        /// <summary>
        /// The service is null when the result has errors.
        /// </summary>
        (Result Result, IDocumentLibraryService NewlyCreatedService) Create();

        Result LoadInto(IDocumentLibraryService service);
    }
}
