/*
 * Groups library-type checks with binding, global-checksum and IO-system carrier operations in one
 * interface, reusing IBlockCompileSupportLibraryType for the library part.
 */
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Make;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Forwards selected block compile support functionality.
    /// </summary>
    public interface IBlockCompileSupportForward : IBlockCompileSupportLibraryType
    {
        bool NeedCompileDueToBinding(IPlusCodeBlock plusCodeBlock);

        void UpdateGlobalSWChecksum(IMakeMode makeMode);

        bool IsIoSystemCarrierDataAssigned(IPlusCodeBlock ob);
    }
}
