/*
 * Finds free block numbers on an F-CPU by passing the CPU's core object to the block service, and
 * can limit the results to given number ranges. FindFree first asks for the next free number after
 * the proposal, then retries from each range's lower bound, and returns -1 if no result falls in a
 * range. System-block lookups take the range for the block class from the F-program settings
 * through a dictionary of fetch delegates. The settings are therefore read at each call rather
 * than at construction.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class BlockNumbersFinder : IBlockNumbersFinder
    {
        readonly IFCpu m_FCpu;
        readonly IBlockService m_BlockService;
        /// <summary>
        /// Holds keys only for Plain, Local and InstanceDefined, so any other class makes
        /// TryFindSystemBlock throw KeyNotFoundException.
        /// </summary>
        readonly Dictionary<BlockClass, Func<BlockRange>> m_BlockRangeFetch;

        IFProgramSettings FProgramSettings => m_FCpu.FProgramSettings;

        public BlockNumbersFinder(IFCpu fCpu, IBlockService blockService)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }
            m_FCpu = fCpu;
            m_BlockService = blockService;
            m_BlockRangeFetch = new Dictionary<BlockClass, Func<BlockRange>>
                          {
                                  {BlockClass.Plain, () => FProgramSettings.BlockRanges.Functions},
                                  {BlockClass.Local, () => FProgramSettings.BlockRanges.FunctionBlocks},
                                  {BlockClass.InstanceDefined, () => FProgramSettings.BlockRanges.DataBlocks}
                          };
        }

        public int GetNextFreeBlockNumber(BlockClass blockType, int proposedNumber)
        {
            ICoreObject csCpu = m_FCpu.ExtractEncapsulatedCoreObject();
            return m_BlockService.GetNextFreeBlockNumber(csCpu, blockType, proposedNumber);
        }

        public int GetNextFreeSystemBlockNumber(BlockClass blockType, string name)
        {
            int blockNumber;
            // Throws a user-facing failsafe exception carrying the block name when the system
            // range has no free number.
            if (!this.TryFindSystemBlock(blockType, out blockNumber))
            {
                throw new FailsafeUserException("FeedbackFCompiler", FeedbackMessage.FEEDBACK_MSG_NO_FREE_SYSTEM_BLOCK, (MultilingualText)name);
            }
            return blockNumber;
        }

        public int GetPreviousFreeBlockNumber(BlockClass blockType, int proposedNumber)
        {
            ICoreObject csCpu = m_FCpu.ExtractEncapsulatedCoreObject();
            return m_BlockService.GetPreviousFreeBlockNumber(csCpu, blockType, proposedNumber);
        }

        public int FindFree(BlockClass blockType, int proposedNumber, IEnumerable<BlockRange> numberRanges)
        {
            if (numberRanges == null)
            {
                throw new ArgumentNullException("numberRanges");
            }

            // With range [100..199] and proposal 50: the service returns 50, which is outside the
            // range, so the search retries from 100. If it then returns 130, that is the result.
            // If it returns 250, the result is -1.
            int newBlockNumber = GetNextFreeBlockNumber(blockType, proposedNumber);

            //If the BlockNumber is not in designated range, take the lower bound of 
            //these BlockRanges as proposedNumber and check again.
            if (!IsInAnyRange(newBlockNumber, numberRanges))
            {
                // Ranges are tried in enumeration order and the first in-range result wins, even
                // if it falls in a different range from the one being tried.
                foreach (BlockRange range in numberRanges) 
                {
                    // ReSharper disable once PossibleMultipleEnumeration
                    newBlockNumber = GetNextFreeBlockNumber(blockType, range.LowerBound);
                    if (IsInAnyRange(newBlockNumber, numberRanges))
                    {
                        break;
                    }
                }
            }

            // Covers both a loop that found nothing and an empty range list, since Any on an empty
            // list is false.
            if (!IsInAnyRange(newBlockNumber, numberRanges))
            {
                newBlockNumber = -1;
            }

            return newBlockNumber;
        }

        bool IsInAnyRange(int blockNumber, IEnumerable<BlockRange> numberRanges)
        {
            return numberRanges.Any(t => t.Contains(blockNumber));
        }

        public bool StandardCheck(BlockClass blockType, int blockNumber)
        {
            int checkedBlockNumber = GetNextFreeBlockNumber(blockType, blockNumber);
            // A negative result from the service means no free number. Otherwise the check passes
            // only if the number itself is free.
            if (checkedBlockNumber < 0)
            {
                return false;
            }
            return checkedBlockNumber == blockNumber;
        }

        public bool SafetyCheck(int blockNumber, IEnumerable<BlockRange> numberRanges)
        {
            // Tests range membership only, not whether the number is free.
            return numberRanges.Any(t => t.Contains(blockNumber));
        }

        public bool TryFindSystemBlock(BlockClass blockType, out int blockNumber)
        {
            List<BlockRange> numberRanges = new List<BlockRange>();

            // The delegate runs on each call, so the current F-program settings decide the range.
            BlockRange systemRange = m_BlockRangeFetch[blockType]();
            numberRanges.Add(systemRange);
            
            blockNumber = FindFree(blockType, systemRange.LowerBound, numberRanges);

            return blockNumber >= 0;
        }

        public int FindNextFreeSystemBlockNumer(BlockClass blockType)
        {
            if (TryFindSystemBlock(blockType, out int blockNumber))
            {
                return blockNumber;
            }
            // Unlike GetNextFreeSystemBlockNumber, this failure names the block class rather than
            // a block.
            throw new FailsafeBlockNumberException(m_FCpu, "FeedbackFCompiler", (MultilingualText)blockType.ToString());
        }
    }
}
