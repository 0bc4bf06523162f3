using System.Collections.Generic;

using Siemens.Automation.Basics.Assertion;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration
{
    /// <summary>
    /// This interface encapsulates results of a block call analysis
    /// </summary>
    [PublicUse]
    public interface IBlockCallMap
    {
        ///<summary>
        /// Provides a single call entry from any caller to any callee. 
        /// But this call entry can only occur once, even if there are 
        /// several call locations. Thus call locations are provided as an attribute.
        /// </summary>
        IEnumerable<ICall> Calls { get; }

        /// <summary>
        /// Provides all blocks that call/are called or both.
        /// </summary>
        IEnumerable<IBlock> Blocks { get; }

        /// <summary>
        /// Provides all blocks that call somewhere else in the program.
        /// </summary>
        IEnumerable<IBlock> CallingBlocks { get; }

        /// <summary>
        /// Provides all blocks that are called somewhere in the program.
        /// </summary>
        IEnumerable<IBlock> CalledBlocks { get; }

        /// <summary>
        /// Provides all callers performing a call on a specific block.
        /// </summary>
        /// <param name="callee">The block that is called.</param>
        IEnumerable<IBlock> GetCallersOf(IBlock callee);

        /// <summary>
        /// Provides all callees that are called from a given block.
        /// </summary>
        /// <param name="caller">The block that calls.</param>
        IEnumerable<IBlock> GetCalleesOf(IBlock caller);

        ///<summary>
        /// Provides all calls made by a given block.
        /// Basically this are the calls containing the provided block as the caller.
        /// </summary>
        /// <param name="caller">The block that calls.</param>
        IEnumerable<ICall> GetCallsMadeBy(IBlock caller);

        ///<summary>
        /// Provides all calls to a given block.
        /// That means all calls with the given block as callee.
        /// </summary>
        /// <param name="callee">The block that is called.</param>
        IEnumerable<ICall> GetCallsForCallee(IBlock callee);
    }

    /// <summary>
    /// This interface represents a complete call relationship.
    /// It contains the block that performs the call, the block that is called and several accesses to the call in terms of
    /// the cross ref location of the call respectively the additional statements that contain the call.
    /// </summary>
    [PublicUse]
    public interface ICall
    {
        /// <summary>
        /// Provides the block that contains the call instruction.
        /// </summary>
        IBlock Caller { get; }

        /// <summary>
        /// Provides the type class of the block that makes the call.
        /// </summary>
        BlockClass CallerBlockType { get; }

        /// <summary>
        /// Provides the block number of the block that makes the call.
        /// </summary>
        int CallerBlockNumber { get; }

        /// <summary>
        /// Provides the block that is called by the call instruction.
        /// </summary>
        IBlock Callee { get; }

        /// <summary>
        /// Provides the type class of the callee block.
        /// </summary>
        BlockClass CalleeBlockType { get; }

        /// <summary>
        /// Provides the block number of the called block.
        /// </summary>
        int CalleeBlockNumer { get; }

        /// <summary>
        /// Provides an enumerable collection of cross reference locations that represent the calls to the callee
        /// (pointing to the instruction name in the code). 
        /// </summary>
        IEnumerable<CrossRefLocation> CallLocations { get; }

        /// <summary>
        /// Provides an enumerable collection of cross reference locations that relate to locations where statements
        /// in an extended editor (for example, Symbolic LAD) point to.
        /// </summary>
        IEnumerable<CrossRefLocation> StatementLocations { get; }
    }
}
