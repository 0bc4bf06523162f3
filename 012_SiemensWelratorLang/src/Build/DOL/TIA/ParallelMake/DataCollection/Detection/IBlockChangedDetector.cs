/*
 * Reports the blocks that were created, changed or deleted. Created and changed blocks come as
 * block infos, while deleted blocks come only as BlockInfoId values. The detector is disposable.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Model.Structures;


namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection
{
    internal interface IBlockChangedDetector : IDisposable
    {
        IEnumerable<IBlockInfo> CreatedBlocks { get; }

        IEnumerable<BlockInfoId> DeletedBlocks { get; }

        IEnumerable<IBlockInfo> ChangedBlocks { get; }
    }
}
