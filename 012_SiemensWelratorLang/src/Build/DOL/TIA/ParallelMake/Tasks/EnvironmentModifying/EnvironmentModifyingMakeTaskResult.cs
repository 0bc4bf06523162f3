/*
 * Holds the outcome of an environment-modifying make task: the success and abort flags, the blocks
 * the make must still handle, and the ids of deleted blocks. The parameterless constructor starts
 * both collections empty, so results that set only the flags still yield empty sequences.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying
{
  class EnvironmentModifyingMakeTaskResult
  {
    private readonly IList<IBlockInfo> m_BlocksRelevantForMake;
    private readonly IList<BlockInfoId> m_DeletedBlockInfoIds;

    public EnvironmentModifyingMakeTaskResult()
    {
      m_BlocksRelevantForMake = new List<IBlockInfo>();
      m_DeletedBlockInfoIds = new List<BlockInfoId>();
    }

    /// <param name="blocksRelevantForMake"></param>
    /// <param name="deletedBlockInfoIds"></param>
    public EnvironmentModifyingMakeTaskResult(IEnumerable<IBlockInfo> blocksRelevantForMake, IEnumerable<BlockInfoId> deletedBlockInfoIds)
    {
      // ToList copies the given sequences once, so later changes to a lazily evaluated source do
      // not show up in this result.
      m_BlocksRelevantForMake = blocksRelevantForMake.ToList();
      m_DeletedBlockInfoIds = deletedBlockInfoIds.ToList();
    }

    public bool Success { get; set; }

    public bool AbortMake { get; set; }

    public IEnumerable<IBlockInfo> BlocksRelevantForMake
    {
      get { return m_BlocksRelevantForMake; }
    }

    public IEnumerable<BlockInfoId> DeletedBlocks
    {
      get { return m_DeletedBlockInfoIds; }
    }
  }
}
