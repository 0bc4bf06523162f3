using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Toolbox.DotNet.Sort.Topological;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Sequencing
{
    /// <summary>
    /// Reset clears the sequencer before it is reused.
    /// </summary>
    internal interface ISequencer
    {
        /// <summary>
        /// Edges of the dependency graph used to order the blocks.
        /// </summary>
        IReadOnlyList<Edge<IBlockInfo>> Dependencies { get; }

        void Reset();

        /// <summary>
        /// Gets the Blocks in makeSequence order for later work
        /// </summary>
        IEnumerable<IBlockInfo> GetBlocksInSeq(bool includeFirstLevelInterfaceDependencies);

        // used with B#12 for MID
        void AddBlock(IBlockInfo block);
    }
}
