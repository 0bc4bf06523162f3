using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames.Legacy
{
    /// <summary>
    /// Since this functionality already exists (and is not to be used in new code, since it's better to have separate data item for 
    /// symbolname and name) and is left in IECPLObject, this is all that's needed.
    /// </summary>
    public interface ICoreObjectValidator
    {
        /// <summary>
        /// Determines if a block is versioned and resides inside a library.
        /// </summary>
        /// <param name="block"><c>ICoreObject</c> to check: can not be <c>null</c>.</param>
        /// <returns>_True_ if <c>ICoreObject</c> is versioned block and resides inside a library; otherwise _false_.</returns>
        bool IsVersionedBlockInLib(Automation.ObjectFrame.ICoreObject block);

        /// <summary>
        /// Determines if a block is versioned and resides inside a library.
        /// </summary>
        /// <param name="block"><c>IIECPLObject</c> to check: can not be <c>null</c>.</param>
        /// <returns>_True_ if <c>IIECPLObject</c> is versioned block and resides inside a library; otherwise _false_.</returns>
        bool IsVersionedBlockInLib(IIECPLObject block);

        /// <summary>
        /// Determination of block is master copy and resides inside a library. Master copy is an ungrouped by version type.
        /// </summary>
        /// <param name="block">Block to check: can not be <c>null</c>.</param>
        /// <returns>True if block is master copy and resides inside a library; otherwise false.</returns>
        bool IsMasterCopyInLib(Automation.ObjectFrame.ICoreObject block);

        /// <summary>
        /// Determination of block is master copy and resides inside a library. Master copy is an ungrouped by version type.
        /// </summary>
        /// <param name="block">Block to check: can not be <c>null</c>.</param>
        /// <returns>True if block is master copy and resides inside a library; otherwise false.</returns>
        bool IsMasterCopyInLib(IIECPLObject block);
    }
}
