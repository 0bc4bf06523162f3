namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel
{
    /// <summary>
    /// Stores the hash of the system library's files when the library is written.
    /// </summary>
    public interface IHashStore
    {
        void StoreHashValue(byte[] hashValue);
    }
}
