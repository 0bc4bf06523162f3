namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The helpers of the PLC languages for library types and their versions: all the library-type
    /// facades of LibraryTypeHelperFacade in one.
    /// </summary>
    public interface ILibraryTypeHelperFacade : ILibraryTypeHelperCommonFacade, ILibraryTypeHelperAdditionalObjectsFacade,
        ILibraryTypeHelperCompileFacade, ILibraryTypeHelperDependenciesFacade, ILibraryTypeHelperExpImportUpDownloadFacade,
        ILibraryTypeHelperDocumentsFacade
    {
    }
}
