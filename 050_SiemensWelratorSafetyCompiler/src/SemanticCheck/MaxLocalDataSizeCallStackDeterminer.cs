/*
 * Computes the largest local data stack over all call chains. For each tree it starts at the main
 * safety block and goes depth first through content.Callables, adding each block's size from
 * LocalDataSizeCalculator while the block is on the chain and removing it again on return.
 * m_CurrentLocalDataSize holds the sum for the current chain and m_MaxLocalDataSize the largest
 * sum seen; both start at 312. A block already on the chain is skipped, so recursion adds nothing
 * further.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class MaxLocalDataSizeCallStackDeterminer
    {
        private readonly ITreeEnumeration m_PlainTrees;
        private long m_CurrentLocalDataSize;
        private long m_MaxLocalDataSize;
        private const uint BaseLocalDataSizeAccount = 312;

        private HashSet<IFPlainSourceBlock> m_CalledBlocksInStack;

        public MaxLocalDataSizeCallStackDeterminer(ITreeEnumeration plainTrees)
        {
            m_PlainTrees = plainTrees;
        }

        public long DetermineMaxLocalDataSize()
        {
            m_MaxLocalDataSize = BaseLocalDataSizeAccount;
            m_CurrentLocalDataSize = BaseLocalDataSizeAccount;
            m_CalledBlocksInStack = new HashSet<IFPlainSourceBlock>();

            foreach (IPlainTree plainTree in m_PlainTrees)
            {
                // The cast throws InvalidCastException if a main safety block is not an
                // IFCodeBlock.
                PushBlockRecursionChecked((IFCodeBlock)plainTree.Runtimegroup.MainBlocks.MainSafetyBlock, plainTree);
            }

            return m_MaxLocalDataSize;
        }

        private void PushBlockRecursionChecked(IFCodeBlock calledBlock, IPlainTree plainTree)
        {
            IPlainSourceBlockContent calledPlainSourceBlockContent;
            if (plainTree.TryGetContent(calledBlock, out calledPlainSourceBlockContent))
            {
                PushBlockRecursionChecked(plainTree, calledPlainSourceBlockContent);
            }
            else
            {
                DetermineLibraryBlock(calledBlock);
            }
        }

        private void PushBlockRecursionChecked(IPlainTree plainTree, IPlainSourceBlockContent content)
        {
            if (!m_CalledBlocksInStack.Contains(content.FPlainSourceBlock))
            {
                m_CalledBlocksInStack.Add(content.FPlainSourceBlock);
                PushBlock(plainTree, content);
                m_CalledBlocksInStack.Remove(content.FPlainSourceBlock);
            }
        }

        private void PushBlock(IPlainTree plainTree, IPlainSourceBlockContent content)
        {
            long localDataSize = GetLocalDataSize(content);
            m_CurrentLocalDataSize += localDataSize;

            foreach (var callable in content.Callables)
            {
                PushBlockRecursionChecked(callable.CalledCodeBlock, plainTree);
            }

            // Example: a main block of 348 bytes calling block A of 320 gives 312 + 348 = 660,
            // then 980 inside A; the maximum is 980.
            m_MaxLocalDataSize = Math.Max(m_MaxLocalDataSize, m_CurrentLocalDataSize);
            m_CurrentLocalDataSize -= localDataSize;
        }

        private void DetermineLibraryBlock(IFCodeBlock calledBlock)
        {
            // A block without content in the tree must come from the system library and counts as
            // 312 bytes on top of the current chain; any other such block raises
            // InvalidOperationException.
            if (!calledBlock.OriginateFromSystemLibrary)
            {
                throw new InvalidOperationException("invalid Blockformat");
            }

            m_MaxLocalDataSize = Math.Max(m_MaxLocalDataSize, m_CurrentLocalDataSize + BaseLocalDataSizeAccount);
        }

        private long GetLocalDataSize(IPlainSourceBlockContent content)
        {
            return new LocalDataSizeCalculator().CalculateLocalData(content);
        }
    }
}
