using Siemens.Welrator.Lang.Library.SystemLibrary.DOL;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;

namespace Siemens.Welrator.Lang.Library
{
    /// <summary>
    /// The document library service, as its users call it.
    /// </summary>
    public interface IDocumentLibraryService
    {
        /// <summary>Takes one library file into the library.</summary>
        Result Import(ILibraryFile libraryFile);

        /// <summary>Takes all files of the directory into the library when their hash matches the stored one.</summary>
        Result ImportAndValidateConsistency(ILibraryDirectory directory, IHashValidator hashValidator);

        /// <summary>Writes the library's files to the directory and stores their hash.</summary>
        Result Export(ILibraryDirectory directory, IHashStore hashStore);

        /// <summary>An error for each held element whose name the check finds already used.</summary>
        Result ValidateElementNameAlreadyUsed(ILibraryElementNameCheck nameCheck);

        /// <summary>The system library made of the library files held; the library is null when the result has errors.</summary>
        (Result Result, ISystemLibrary SystemLibrary) GetSystemLibrary();
    }
}
