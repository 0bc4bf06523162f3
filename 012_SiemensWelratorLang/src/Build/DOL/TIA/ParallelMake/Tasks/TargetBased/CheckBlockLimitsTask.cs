/*
 * Compares the block counts in the block container's statistics with the limits from the MDD
 * service's edit attributes. It checks the total number of blocks and the counts of OBs, FBs, FCs
 * and global data blocks. Each exceeded limit logs a general error, and the task then fails
 * without aborting the make.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
  internal class CheckBlockLimitsTask : IGlobalNonModifyingMakeTask
  {
    readonly IMDDService m_MddService;

    public TaskPriority Priority { get; }

    public CheckBlockLimitsTask(TaskPriority priority, IMDDService mddService)
    {
      Priority = priority;
      m_MddService = mddService ?? throw new ArgumentNullException(nameof(mddService));
    }

    public MakeTaskResult Init(IMakeContext context)
    {
      return new MakeTaskResult { AbortMake = false, Success = true };
    }

    public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
    {
      var retVal = true;

      // The &= operator evaluates every check, so each exceeded limit is logged, not only the
      // first one.
      retVal &= CheckBlockNumberLimit(blockContainer.Statistics.NumberOfBlocks, m_MddService.EditAttributes.MaxNumberOfBlocks, context.Logger);
      retVal &= CheckBlockNumberLimit(BlockClass.OB, blockContainer.Statistics.NumberOfOBs, m_MddService.EditAttributes.MaxOBCount, context.Logger);
      retVal &= CheckBlockNumberLimit(BlockClass.FB, blockContainer.Statistics.NumberOfFBs, m_MddService.EditAttributes.MaxFBCount, context.Logger);
      retVal &= CheckBlockNumberLimit(BlockClass.FC, blockContainer.Statistics.NumberOfFCs, m_MddService.EditAttributes.MaxFCCount, context.Logger);
      retVal &= CheckBlockNumberLimit(BlockClass.GlobalDataBlock, blockContainer.Statistics.NumberOfDBs, m_MddService.EditAttributes.MaxDBCount, context.Logger);

      return new MakeTaskResult { Success = retVal, AbortMake = false };
    }

    bool CheckBlockNumberLimit(int count, int limit, IParallelMakeLogger logger)
    {
      // A limit of -1 disables the check. Example: a count of 10 with limit 8 logs an error and
      // returns false. A count of 10 with limit -1 returns true, and a count equal to the limit
      // passes.
      if (count > limit && limit != -1)
      {
        logger.LogGeneralError("FeedbackBlocklogic", "BL_BLOCK_INSTANCES_EXCEEDED", new MessageCellParameters(null, limit));
        return false;
      }
      return true;
    }

    /// <summary>
    /// Same rule as the overload above, but the message also names the block class.
    /// </summary>
    bool CheckBlockNumberLimit(BlockClass bt, int count, int limit, IParallelMakeLogger logger)
    {
      if (count > limit && limit != -1)
      {
        logger.LogGeneralError("FeedbackBlocklogic", "BL_BLOCKTYPE_INSTANCES_EXCEEDED", new MessageCellParameters(null, bt, limit));
        return false;
      }
      return true;
    }
  }
}
