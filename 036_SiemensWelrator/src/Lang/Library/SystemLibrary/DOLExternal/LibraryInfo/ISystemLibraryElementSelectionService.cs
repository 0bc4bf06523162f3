namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryInfo
{
    /// <summary>
    /// Selects the versions of system library elements that are used; while a PLC library is generated it
    /// is the library version handler.
    /// </summary>
    public interface ISystemLibraryElementSelectionService : ILibraryVersionHandler
    {
    }
}
