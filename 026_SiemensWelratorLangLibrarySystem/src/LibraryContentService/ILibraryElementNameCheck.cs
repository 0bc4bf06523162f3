namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    /// <summary>
    /// Checks whether the name of a library element is already used.
    /// </summary>
    public interface ILibraryElementNameCheck
    {
        bool LibraryElementExists(string name);
    }
}
