namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel
{
    /// <summary>
    /// A version of a system library element.
    /// </summary>
    public interface ISystemLibraryVersion
    {
        string VersionString { get; }
    }
}
