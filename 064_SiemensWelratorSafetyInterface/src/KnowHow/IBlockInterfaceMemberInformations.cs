using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Gives access to the infos of the block interface contains in the library.
    /// </summary>
    /// <remarks>
    /// A member info is persisted as object property of a block or supplement. The ObjectPropertyDefinitionId is the member of a object.
    /// </remarks>
    public interface IBlockInterfaceMemberInformations 
    {
        /// <summary>
        /// Gets the interface member informations for the FBlock.
        /// </summary>
        /// <param name="blockIdentifier">The block.</param>
        /// <param name="safetySystemVersion">The current safety system version.</param>
        /// <param name="isXp123Module">True if this block is a 123-Module.</param>
        /// <returns>A collection of informations.</returns>
        IMemberInfos GetMemberInfosFor(string blockIdentifier, string safetySystemVersion, bool isXp123Module);

        /// <summary>
        /// Gets the member infos for.
        /// </summary>
        /// <param name="blockIdentifier">The block identifier.</param>
        /// <param name="safetySystemVersion">The safety system version.</param>
        /// <returns></returns>
        IMemberInfos GetMemberInfosFor(string blockIdentifier, string safetySystemVersion);

        /// <summary>
        /// Gets the member infos for.
        /// </summary>
        /// <param name="blockIdentifier">The block identifier.</param>
        /// <param name="displayVersion">The display version.</param>
        /// <returns></returns>
        IMemberInfos GetMemberInfosFor(string blockIdentifier, Guid displayVersion);

        /// <summary>
        /// Gets the member information for the given block.
        /// </summary>
        /// <param name="fBlock">The f block.</param>
        /// <returns></returns>
        IMemberInfos GetMemberInfosFor(IOfflineBlockBase fBlock);
        
        /// <summary>
        /// Gets the member infos for cover.
        /// In SSv10 cover 4.0 received version changed to 4.1.
        /// </summary>
        /// <param name="fBlock">The f block.</param>
        /// <param name="safetySystemVersion">The safety system version.</param>
        /// <returns></returns>
        IMemberInfos GetCoverMemberInfosFor(IFBlock fBlock, string safetySystemVersion);

        /// <summary>
        /// BlockFlags has Flags semantics, so test single bits.
        /// </summary>
        BlockFlags GetBlockFlags(IOfflineBlockBase fBlock);
        /// <summary>
        /// Overload that finds the block by CPU and name.
        /// </summary>
        BlockFlags GetBlockFlags(IFCpu fCpu, string blockName);
    }
}
