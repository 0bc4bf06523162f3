/*
 * Keeps each block's number inside the range configured for its block type (data block, function
 * or function block), renumbering it when it falls outside. UpdateBlockNumberInternal picks the
 * range, leaves blocks already in range untouched, and otherwise asks an IBlockNumbersFinder for a
 * free number inside that one range. A block that cannot be renumbered becomes an error feedback
 * entry naming its CPU and block name, and the compile is cancelled. UpdateBlocksNumbers walks
 * every selected block in the safety compiler blocks folder and cancels once with all failures;
 * the single-block overloads cancel per block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
   internal class BlockNumbersUpdater : IBlockNumbersUpdater
   {
      private readonly IBlockService m_BlockService;
      private readonly ICompileFeedbackProvider m_CompileFeedbackProvider;

      public BlockNumbersUpdater(IBlockService blockService, ICompileFeedbackProvider compileFeedbackProvider)
      {
         if (blockService == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("blockService");
         }

         if (compileFeedbackProvider == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("compileFeedbackProvider");
         }

         m_BlockService = blockService;
         m_CompileFeedbackProvider = compileFeedbackProvider;
      }

      public void UpdateBlocksNumbers(IFProgram fProgram, Func<IOfflineBlockBase, bool> selection)
      {
         if (fProgram == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("fProgram");
         }

         // The first ToList fixes the selected set before any block number changes, and the second
         // runs every update before any feedback entry is built. The lambda asks fProgram for a
         // block numbers finder again for each selected block. A null selection makes the LINQ
         // Where throw.
         List<IFeedbackEntry> failedUpdates = fProgram.FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder
            .BlocksDeep
            .Where(selection)
            .ToList()
            .Where(x => !UpdateBlockNumberInternal(x, fProgram.FCpu.FProgramSettings.BlockRanges, fProgram.GetBlockNumbersFinder(m_BlockService)))
            .ToList()
            .Select(x => GetFeedbackEntryForFailedUpdate(x))
            .ToList();

         // CancelCompile is reached only when at least one block failed, and it gets all failures
         // in a single call.
         if (failedUpdates.Count > 0)
         {
            m_CompileFeedbackProvider.CompileFeedback.CancelCompile(failedUpdates);
         }
      }

      /// <summary>
      /// Requires all three arguments to be non-null; the ranges and finder are supplied by the
      /// caller instead of being taken from the block's CPU.
      /// </summary>
      public void UpdateBlockNumber(IOfflineBlockBase block, IFProgramBlockRanges blockRanges, IBlockNumbersFinder blockNumbersFinder)
      {
         if (block == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("block");
         }

         if (blockRanges == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("blockRanges");
         }

         if (blockNumbersFinder == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("blockNumbersFinder");
         }

         // A failure cancels the compile with a one-element feedback array.
         if (!UpdateBlockNumberInternal(block, blockRanges, blockNumbersFinder))
         {
            IFeedbackEntry feedbackEntry = GetFeedbackEntryForFailedUpdate(block);
            m_CompileFeedbackProvider.CompileFeedback.CancelCompile(new IFeedbackEntry[] { feedbackEntry });
         }
      }

      public void UpdateBlockNumber(IFBlock fBlock)
      {
         if (fBlock == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("fBlock");
         }

         // Takes the ranges from the block's own CPU settings and the finder from that CPU's
         // failsafe program, then applies the same checks as the three-argument overload.
         UpdateBlockNumber(fBlock, fBlock.FCpu.FProgramSettings.BlockRanges, fBlock.FCpu.FailsafeProgram.GetBlockNumbersFinder(m_BlockService));
      }

      /// <summary>
      /// The entry goes into an offline-safety CPU section as an ERROR with message
      /// SBLD_UD_CPU_LIMIT, with the CPU and block name as its arguments.
      /// </summary>
      private IFeedbackEntry GetFeedbackEntryForFailedUpdate(IOfflineBlockBase block)
      {
         IFeedbackEntry cpuSection = FeedbackEntryFactory.CreateCpuSection(FeedbackType.OFFLINE_SAFETY, block.Cpu);
         return FeedbackEntryFactory.CreateFeedbackEntry(cpuSection, MessageClass.ERROR, FeedbackMessage.SBLD_UD_CPU_LIMIT, block.Cpu, block.BlockName);
      }

      /// <summary>
      /// Returns false only when the block was out of range and the finder supplied no usable
      /// number. Example: if the current number is inside the range, the result is true and the
      /// block is not touched.
      /// </summary>
      private bool UpdateBlockNumberInternal(IOfflineBlockBase block, IFProgramBlockRanges blockRanges, IBlockNumbersFinder blockNumbersFinder)
      {
         BlockRange blockRange = GetCorrespondingBlockRange(block, blockRanges);

         bool result = true;
         if (!blockRange.Contains(block.BlockNumber))
         {
            result = SetNewBlockNumber(block, blockNumbersFinder, blockRange);
         }

         return result;
      }

      /// <summary>
      /// Block types other than these three throw ArgumentException carrying the type name, which
      /// also aborts a whole UpdateBlocksNumbers pass.
      /// </summary>
      private BlockRange GetCorrespondingBlockRange(IOfflineBlockBase block, IFProgramBlockRanges blockRanges)
      {
         switch (block.BlockType)
         {
            case Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlock:
               return blockRanges.DataBlocks;
            case Lang.Types.DOLExternal.TypeSystem.BlockClass.Function:
               return blockRanges.Functions;
            case Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock:
               return blockRanges.FunctionBlocks;
            default:
               throw new ArgumentException(block.BlockType.ToString());
         }
      }

      /// <summary>
      /// The finder receives the block's type, its current number and a one-element range list. A
      /// result of zero or less counts as no free number and leaves the block's number unchanged.
      /// </summary>
      private bool SetNewBlockNumber(IOfflineBlockBase block, IBlockNumbersFinder blockNumbersFinder, BlockRange range)
      {
         int newBn = blockNumbersFinder.FindFree(block.BlockType, block.BlockNumber, new List<BlockRange> { range });
         if (newBn > 0)
         {
            block.BlockNumber = newBn;
            return true;
         }

         return false;
      }
   }
}
