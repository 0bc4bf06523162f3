namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel
{
    /// <summary>
    /// Compares the hash of the system library's files with the stored one when the library is loaded.
    /// </summary>
    public interface IHashValidator
    {
        bool IsEqualToStoredHash(byte[] hash, bool libraryContainsFiles);
    }
}
