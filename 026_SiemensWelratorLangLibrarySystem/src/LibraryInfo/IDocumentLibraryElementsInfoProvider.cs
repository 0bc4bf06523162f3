namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// The document library elements info provider, as its users call it.
    /// </summary>
    public interface IDocumentLibraryElementsInfoProvider
    {
    }
}
