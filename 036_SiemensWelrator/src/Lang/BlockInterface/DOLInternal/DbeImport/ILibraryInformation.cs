/*
 * Carries library data for an imported block: user library version and usage as strings, plus a
 * visibility flag.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
    public interface ILibraryInformation
    {
        string UserLibraryVersion { get; }

        string UserLibraryUsage { get; }

        bool IsLibraryTypeVisible { get; }
    }
}
