namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryInfo
{
    /// <summary>
    /// Selects the versions of system library elements that are used.
    /// </summary>
    public interface ISystemLibraryElementSelectionService
    {
    }
}
