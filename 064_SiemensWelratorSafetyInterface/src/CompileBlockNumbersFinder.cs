/*
 * Wraps the failsafe program's block-number finder, obtained from the F-CPU for a given block
 * service, and passes each IBlockNumbersFinder query straight through to it. The one added
 * behaviour looks up a system block number. When none is found during an active compile, it sends
 * an error feedback entry naming the block, then returns -1. Instances come only from the static
 * factory, because the constructor is private.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface
{
    internal class CompileBlockNumbersFinder : ICompileBlockNumbersFinder, IBlockNumbersFinder
    {
        /// <summary>
        /// Created once in the constructor. All forwarded calls, including the TryFindSystemBlock
        /// call made by the compile-feedback method, go to this instance.
        /// </summary>
        private readonly IBlockNumbersFinder m_BlockNumbersFinderImplementation;
        private readonly IFCpu m_FCpu;
        /// <summary>
        /// May be null. In that case FindNextFreeSystemBlockNumberWithCompileFeedback still returns
        /// -1 on failure but reports nothing.
        /// </summary>
        private readonly ICompileFeedbackProvider m_CompileFeedbackProvider;

        /// <summary>
        /// fCpu and blockService must be non-null and throw ArgumentNullException otherwise.
        /// compileFeedbackProvider is deliberately not checked.
        /// </summary>
        private CompileBlockNumbersFinder(IFCpu fCpu, IBlockService blockService, ICompileFeedbackProvider compileFeedbackProvider)
        {
            if (fCpu == null)
                throw new ArgumentNullException("fCpu");
            if (blockService == null)
                throw new ArgumentNullException("blockService");
            // The null check on fCpu has to come first, because this line dereferences
            // fCpu.FailsafeProgram.
            m_BlockNumbersFinderImplementation = fCpu.FailsafeProgram.GetBlockNumbersFinder(blockService);
            m_FCpu = fCpu;
            m_CompileFeedbackProvider = compileFeedbackProvider;
        }

        public int GetNextFreeBlockNumber(BlockClass blockType, int proposedNumber)
        {
            return m_BlockNumbersFinderImplementation.GetNextFreeBlockNumber(blockType, proposedNumber);
        }

        public int GetNextFreeSystemBlockNumber(BlockClass blockType, string name)
        {
            return m_BlockNumbersFinderImplementation.GetNextFreeSystemBlockNumber(blockType, name);
        }

        public int GetPreviousFreeBlockNumber(BlockClass blockType, int proposedNumber)
        {
            return m_BlockNumbersFinderImplementation.GetPreviousFreeBlockNumber(blockType, proposedNumber);
        }

        public int FindFree(BlockClass blockType, int proposedNumber, IEnumerable<BlockRange> numberRanges)
        {
            return m_BlockNumbersFinderImplementation.FindFree(blockType, proposedNumber, numberRanges);
        }

        public bool StandardCheck(BlockClass blockType, int blockNumber)
        {
            return m_BlockNumbersFinderImplementation.StandardCheck(blockType, blockNumber);
        }

        public bool SafetyCheck(int blockNumber, IEnumerable<BlockRange> numberRanges)
        {
            return m_BlockNumbersFinderImplementation.SafetyCheck(blockNumber, numberRanges);
        }

        public bool TryFindSystemBlock(BlockClass blockType, out int blockNumber)
        {
            return m_BlockNumbersFinderImplementation.TryFindSystemBlock(blockType, out blockNumber);
        }

        public int FindNextFreeSystemBlockNumer(BlockClass blockType)
        {
            return m_BlockNumbersFinderImplementation.FindNextFreeSystemBlockNumer(blockType);
        }

        /// <summary>
        /// Returns the system number found by TryFindSystemBlock. Otherwise it returns -1, and
        /// callers must test for that value. The error is sent only when a provider exists and
        /// reports IsCompileActive, so outside a compile the failure is silent.
        /// </summary>
        public int FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass blockType, string name)
        {
            int freeSystemNumber;
            if (TryFindSystemBlock(blockType, out freeSystemNumber))
                return freeSystemNumber;

            if (m_CompileFeedbackProvider != null && m_CompileFeedbackProvider.IsCompileActive)
            {
                // The entry goes under the compile section of this F-CPU as an error, with the
                // requested block name as its single message parameter.
                var fEntry = FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateCpuSection(FeedbackType.Compile, m_FCpu), Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.ErrSystemNumberRangeIsFull,
                    m_FCpu, new object[] { name });

                m_CompileFeedbackProvider.CompileFeedback.Send(fEntry);
            }
            return -1;
        }

        /// <summary>
        /// This is the only way to build an instance. It performs the same argument checks as the
        /// constructor.
        /// </summary>
        public static ICompileBlockNumbersFinder CreateCompileBlockNumbersFinder(IFCpu fCpu, IBlockService blockService, ICompileFeedbackProvider compileFeedbackProvider)
        {
            return new CompileBlockNumbersFinder(fCpu, blockService, compileFeedbackProvider);
        }
    }
}
