/*
 * Collects dependency edges for blocks and hands the blocks back in an order derived from those
 * edges. AddBlock records each block it is given and adds one edge from that block to each of its
 * first-level interface dependencies. GetBlocksInSeq runs a Kahn topological sort over all
 * collected edges, reverses the sorted sequence and appends any blocks the sort reported as
 * looped. Reset clears the edges, the added blocks and the loop flag so the instance can be
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Dependencies;
using Siemens.Welrator.Lang.Toolbox.DotNet.Sort.Topological;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Sequencing
{
    internal class Sequencer : ISequencer
    {
        #region ISequencer

        /// <summary>
        /// Updated only by GetBlocksInSeq from the sort's looped-block count, and cleared by Reset,
        /// so it reflects the last call to GetBlocksInSeq.
        /// </summary>
        public bool ContainsLoop { get; private set; }

        public IReadOnlyList<Edge<IBlockInfo>> Dependencies => m_Dependencies;
        #endregion

        #region Constructors

        public Sequencer(IBlockDependencyProvider blockDependencyProvider)
        {
            m_BlockDependencyProvider = blockDependencyProvider ?? throw new ArgumentNullException(nameof(blockDependencyProvider));
        }
        #endregion


        #region Members

        private readonly IBlockDependencyProvider m_BlockDependencyProvider;
        private readonly List<Edge<IBlockInfo>> m_Dependencies = new List<Edge<IBlockInfo>>();
        /// <summary>
        /// Holds only the blocks passed to AddBlock, not the dependencies reached through edges;
        /// GetBlocksInSeq uses it to drop those dependencies when asked. Adding a block twice keeps
        /// one entry here but adds its edges twice.
        /// </summary>
        private readonly HashSet<IBlockInfo> m_AddedBlocks = new HashSet<IBlockInfo>();

        public void Reset()
        {
            m_Dependencies.Clear();
            m_AddedBlocks.Clear();
            ContainsLoop = false;
        }

        public IEnumerable<IBlockInfo> GetBlocksInSeq(bool includeFirstLevelInterfaceDependencies)
        {
            var sortedBlocks = KahnAlgorithm.Sort(m_Dependencies, out var loopedBlocks);
            // The flag is set on every call, so a later call without loops turns it back to false.
            ContainsLoop = loopedBlocks.Count > 0;

            // Blocks caught in a loop have no place in the sorted order, so they are placed after
            // all sorted blocks.
            var blocks = sortedBlocks.Reverse().Concat(loopedBlocks);

            if (includeFirstLevelInterfaceDependencies == false)
            {
                // This filter is deferred and reads m_AddedBlocks when the result is enumerated,
                // so AddBlock or Reset calls made before enumeration change what it returns.
                blocks = blocks.Where(m_AddedBlocks.Contains);
            }
            return blocks;
        }
        public void AddBlock(IBlockInfo block)
        {
            m_AddedBlocks.Add(block);

            var firstLevelInterfaceDependencies = m_BlockDependencyProvider.GetFirstLevelInterfaceDependencies(block, null);

            var hasFirstLevelInterfaceDependencies = false;
            foreach (var firstLevelInterfaceDependency in firstLevelInterfaceDependencies)
            {
                m_Dependencies.Add(new Edge<IBlockInfo>(block, firstLevelInterfaceDependency));
                hasFirstLevelInterfaceDependencies = true;
            }

            // A block with no dependencies gets an edge with a null target so that it still enters
            // the edge list the sort works on.
            if (hasFirstLevelInterfaceDependencies == false)
            {
                m_Dependencies.Add(new Edge<IBlockInfo>(block, null));
            }
        }
        #endregion
    }
}
