/*
 * Gives read access to a set of block infos: all blocks, those relevant for make, and those
 * relevant for the interface or body compile phase. Each of these phase queries takes an optional
 * cluster number that defaults to null. The container also lists the clusters, returns the blocks
 * of one cluster, exposes statistics, and returns objects in scope with an optional selector.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection
{
    internal interface IReadOnlyBlockContainer
    {
        IReadOnlyCollection<IBlockInfo> AllBlocks { get; }

        IEnumerable<IBlockInfo> GetBlocksRelevantForMake(int? cluster = null);

        IEnumerable<IBlockInfo> GetBlocksRelevantForInterfaceCompilePhase(int? cluster = null);

        bool IsBlockRelevantForInterfaceCompilePhase(IBlockInfo blockInfo);

        IEnumerable<IBlockInfo> GetBlocksRelevantForBodyCompilePhase(int? cluster = null);

        IEnumerable<int> GetCluster();

        IEnumerable<IBlockInfo> GetBlocksInCluster(int cluster);

        IStatistics Statistics { get; }
        
        IEnumerable<IBlockInfo> GetAllObjectsInScope(System.Func<IBlockInfo, bool> selector = null);
    }

    /// <summary>
    /// Counts of blocks in total and separately for OBs, FCs, FBs and DBs.
    /// </summary>
    internal interface IStatistics
    {
        int NumberOfBlocks { get; }

        int NumberOfOBs { get; }

        int NumberOfFCs { get; }

        int NumberOfFBs { get; }

        int NumberOfDBs { get; }
    }
}
