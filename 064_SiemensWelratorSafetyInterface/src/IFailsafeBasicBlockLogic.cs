using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Block queries and updates shared by the failsafe parts.
    /// </summary>
    public interface IFailsafeBasicBlockLogic
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Updates the F-block attributes and sub types for all f blocks within a context.
        /// </summary>
        /// <param name="context">The context where the blocks are located.</param>
        void UpdateFBlockAttributesAndSubtypsForAllFBlocksWithFLanguageInContext(ICoreContext context);

        /// <summary>
        ///     Forces the update of the block status icons together with the source code status icons.
        /// </summary>
        /// <param name="fCpu">The CPU.</param>
        void ForceUpdateBlockStatusIcons(IFCpu fCpu);

        /// <summary>
        ///     Gets the block checksum.
        /// </summary>
        /// <param name="coreObject">
        ///     The core object for which the checksum will be calculated.
        /// </param>
        /// <returns>
        ///     The block checksum of the block or its compiled version.
        /// </returns>
        int GetBlockChecksum(ICoreObject coreObject);

        /// <summary>
        ///     Checks whether a core object is representing a failsafe block.
        /// </summary>
        /// <param name="subject">
        ///     The object that shall be checked.
        /// </param>
        /// <returns>
        ///     <see langword="true" /> if the object is representing a failsafe block,
        ///     <see langword="false" /> otherwise.
        /// </returns>
        bool IsBlock(ICoreObject subject);

        /// <summary>
        ///     Checks whether a core object is representing an F-block.
        /// </summary>
        /// <param name="subject"> The core object that should be checked. </param>
        /// <returns>
        ///     <see langword="true" /> if the object is representing an F-block,
        ///     <see langword="false" /> otherwise.
        /// </returns>
        bool IsFBlock(ICoreObject subject);

        /// <summary>
        ///     Checks whether an online object is representing an F-block.
        /// </summary>
        /// <param name="block">The IF-Block that should be checked.</param>
        /// <returns>
        ///     <see langword="true" /> if the selected object is representing an F-Block, <see langword="false" /> otherwise.
        /// </returns>
        /// <remarks>
        ///     This method should be use whenever a type check on IFBlock is done. This makes it easier to
        ///     change the inheritance hierarchy.
        /// </remarks>
        bool IsFBlock(IFOnlineBlock block);

        /// <summary>
        ///     Gets the Block number from a block
        /// </summary>
        /// <param name="block">
        ///     Block to return the number from
        /// </param>
        /// <returns>
        ///     The block number
        /// </returns>
        int GetBlockNumber(ICoreObject block);

        /// <summary>
        ///     Gets the type of a block
        /// </summary>
        /// <param name="block">
        ///     Block to return the type from
        /// </param>
        /// <returns>
        ///     The block type
        /// </returns>
        BlockClass GetBlockType(ICoreObject block);

        /// <summary>
        ///     Checks whether the block is user compare relevant
        /// </summary>
        /// <param name="subject">
        ///     The create block from.
        /// </param>
        /// <returns></returns>
        bool IsNotUserCompareRelevant(IBlock subject);

        /// <summary>
        ///     Checks whether the block is user compare relevant
        /// </summary>
        /// <param name="subject">
        ///     The create block from.
        /// </param>
        /// <returns></returns>
        bool IsNotUserCompareRelevant(IFBlock subject);

        /// <summary>
        /// Returns list of all F-CodeBlocks.
        /// <strong>Hint:</strong> Check and enforce that F-blocks exists!
        /// </summary>
        /// <param name="coreContext">The core context to search up.</param>
        /// <returns>
        /// The List of all F-CodeBlocks of all folders.
        /// </returns>
        IEnumerable<IFCodeBlock> GetAllFCodeBlocks(ICoreContext coreContext);

        /// <summary>
        /// Returns list of all F-DataBlocks.
        /// <strong>Hint:</strong> Check and enforce that F-blocks exists!
        /// </summary>
        /// <param name="coreContext">The core context to search up.</param>
        /// <returns>
        /// The List of all F-DataBlocks of all folders.
        /// </returns>
        IEnumerable<IFDataBlock> GetAllFDataBlocks(ICoreContext coreContext);
        #endregion

        #region data exchange

        /// <summary>
        /// Each call creates a new recalculator.
        /// </summary>
        IFSpecificLoadmemoryRecalculator CreateFSpecificLoadmemoryRecalculator();
        #endregion
    }
}
