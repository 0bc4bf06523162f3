using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Operations across library blocks: version switching, validity, pre-release detection and
    /// display names.
    /// </summary>
    internal interface IFailsafeLibraryCommonServices
    {
        /// <summary>
        /// Switch the safety system library version of all failsafe system blocks of the current block and of the blocks found in the corresponding block tables to the new version,
        /// for online blocks the new version will be automatically set offline.
        /// Be aware that the version string is the version string inside the library.
        /// </summary>
        /// <param name="fCpu">the fcpu the blocks are in</param>
        /// <param name="versionString">The new version string.</param>
        void SwitchSafetySystemLibraryVersionTo(IFCpu fCpu, string versionString);

        /// <summary>
        /// Method to check the safety version of an library block.
        /// </summary> 
        /// <param name="currentBlock">The library block which should be checked.</param>
        /// <returns>
        /// BlockSafetyVersionStatus.CorrectVersion if the safety version is correct or not applicable for the given blocks type, 
        /// BlockSafetyVersionStatus.WrongVersion if the safety version is wrong for the given block, 
        /// BlockSafetyVersionStatus.Undefined for not supported safety system
        /// </returns>
        /// <remarks>
        /// Special care to be handled for system blocks, because currently the system blocks were not stored inside the FPlainObject part of a library block,
        /// the method can't distinguish between correct or not applicable.
        /// That's why for system blocks always BlockSafetyVersionStatus.CorrectVersion is returned.
        /// </remarks> 
        BlockSafetyVersionStatus IsSafetyVersionValid(IFBlock currentBlock);

        /// <summary>
        /// Clear the blocks cache entries (total remove - only helpful for low memory situations).
        /// </summary>
        void ClearBlocksCache();

        /// <summary>
        /// True if the display version of the given library block has changed.
        /// </summary>
        bool LibBlockDisplayVersionChanged(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock libBlock);

        bool IsPreReleasedBlockInProgram(IFCpu fCpu);

        IEnumerable<ILibraryParentBlock> GetPreReleasedBlocks(IFCpu fCpu);

        IEnumerable<IFLibraryBlock> CollectBlocksWithInvalidDisplayVersion(IFCpu fCpu);

        /// <summary>
        /// Returns flags, so a plain and a coded or system change can be reported together.
        /// </summary>
        LibraryBlockChangeType AdaptLibraryDisplayNames(IFCpu fCpu);
    }

    /// <summary>
    /// Values are distinct bits so they can be combined with a bitwise OR.
    /// </summary>
    [System.Flags]
    internal enum LibraryBlockChangeType
    {
        /// <summary>
        /// NoChange is zero, so test for it with equality; HasFlag(NoChange) is always true.
        /// </summary>
        NoChange = 0,
        PlainChange = 1,
        CodedOrSystemChange = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AdaptedDisplayName = 4,
        FunctionalityChange = 8,
        InterfaceChange = 16,
        NoChanges = 32,
        PlainLogic = 64,
        Supplement = 128,
        Unchanged = 256,
    }
}
