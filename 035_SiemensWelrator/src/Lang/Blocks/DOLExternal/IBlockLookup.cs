using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Provides several methods to search for IEC-Blocks within a Unit
    /// </summary>
    [PublicUse]
    public interface IBlockLookup
    {
        /// <summary>
        /// Find block in unit by name and class
        /// </summary>
        /// <param name="unit">The unit in which the block is to be searched.</param>
        /// <param name="name">block name</param>
        /// <param name="ofClass">optional block type (use default if not needed)</param>
        /// <returns> The block of a unit. <see cref="IIECPLObject"/></returns>
        IIECPLObject FindBlockByName(ISwUnit unit, string name, BlockClass ofClass = 0);

        /// <summary>
        /// Find block(s) in unit by address
        /// </summary>
        /// <param name="blockType">Type of Block</param>
        /// <param name="number">Block Number</param>
        /// <returns> A Liste of the Block(s)with the corresponding number. <see cref="IIECPLObject"/></returns>
        List<IIECPLObject> FindBlocksByAddress(BlockClass blockType, int number);

        /// <summary>
        /// Find the blocks of a type, whatever their numbers
        /// </summary>
        List<IIECPLObject> FindBlocksByAddress(BlockClass blockType);


        /// <summary>
        /// Find block(s) in unit by their programming language.
        /// </summary>
        /// <param name="language">Programming language of the block to search</param>
        /// <returns> A list of the blocks</returns>
        List<IBlockBase> FindBlocksByLanguage(ProgrammingLanguage language);

        /// <summary>
        /// Find global constant in project by name 
        /// </summary>
        /// <param name="name">global constant name</param>
        /// <returns> The BL Tag found. <see cref="IBLTag"/> </returns>
        IBLTag FindGlobalConstantByName(string name);

        /// <summary>
        /// Iterate all blocks
        /// </summary>
        /// <typeparam name="T">IBlock, IUserDataType or IIECPLObject</typeparam>
        /// <returns>all blocks decedent of <typeparamref name="T"/></returns>
        IEnumerable<T> EnumerateBlocks<T>() where T : IIECPLObject;
    }
}
