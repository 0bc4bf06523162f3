using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Looks up offline blocks by name or number, either in a CPU or in one folder.
    /// </summary>
    internal interface IBlockFinder
    {
        IOfflineBlockBase FindBlockByName(ICpuBase cpu, BlockClass blockType, string name);

        /// <summary>
        /// Searches for a block with given number and type in a given cpu.
        /// If there are more than one match, the block in the system-container is returned.
        /// The order of precendence is: System -> Program.
        /// </summary>
        IEnumerable<IOfflineBlockBase> FindBlockByAdress(ICpuBase cpu, BlockClass blockType, int blockNumber);
        /// <summary>
        /// Without a number, returns all blocks of the given class in the CPU.
        /// </summary>
        IEnumerable<IOfflineBlockBase> FindBlockByAdress(ICpuBase cpu, BlockClass blockType);

        /// <summary>
        /// Searches only the given folder, not the whole CPU.
        /// </summary>
        IOfflineBlockBase FindBlockByName(IFolder folder, BlockClass blockType, string name);

        /// <summary>
        /// Searches for a block with given number and type in a given folder.
        /// </summary>
        IEnumerable<IOfflineBlockBase> FindBlockByAdress(IFolder folder, BlockClass blockType, int blockNumber);
    }
}
