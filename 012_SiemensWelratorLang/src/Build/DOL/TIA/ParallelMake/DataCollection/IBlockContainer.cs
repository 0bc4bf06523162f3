/*
 * Adds writing to the read-only block container: AddBlock can also add a block's dependencies and
 * has an optional force flag, and RemoveBlock works by id.
 */
using System;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection
{
    internal interface IBlockContainer : IReadOnlyBlockContainer, IDisposable
    {
        void AddBlock(IBlockInfo block, bool addDependencies, bool forceAdd = false);

        void RemoveBlock(BlockInfoId id);
    }
}
