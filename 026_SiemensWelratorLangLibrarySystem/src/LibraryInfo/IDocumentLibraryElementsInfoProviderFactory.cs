namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// Creates the provider of the system library elements' information.
    /// </summary>
    public interface IDocumentLibraryElementsInfoProviderFactory
    {
        IDocumentLibraryElementsInfoProvider CreateDocumentLibraryElementsInfoProvider();
    }
}
