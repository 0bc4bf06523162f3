/*
 * Warns when the current F-block reaches, through a global access, a member of an instance DB that
 * belongs to a block further up its own call chain. Check keeps only block accesses whose target
 * is an instance DB of a function block other than the current one. For each usage it walks upward
 * through the callers in the current plain tree, starting from the current block. The walk stops
 * at the runtime group's main safety block. A warning is added when a caller is a function block
 * whose instance DBs include the accessed one. m_Context is set by Check and read by the helper
 * methods, so they are valid only during a Check call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal class CheckGlobalAccessToCallerInstances : ISemanticRule
    {
        #region Members

        /// <summary>
        /// Set at the start of every Check call; IsIdbBlockAndNotIdbOfCurrentBlock and
        /// IsAccessToParentInstance rely on it.
        /// </summary>
        private ISemanticContext m_Context;

        #endregion


        #region ISemanticRule Members

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Precondition: a current F-block is required, both for the content scan and as the
            // starting point of the caller walk.
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            }
            var result = new List<IFeedbackEntry>();
            m_Context = context;

            foreach (var memberAccess in m_Context.GetKopFupContent(m_Context.CurrentFBlock).PlainGlobalAccesses.BlockAccesses)
            {
                // Accesses to the current block's own instance DB are skipped here, so only
                // foreign instance DBs are followed up.
                if (IsIdbBlockAndNotIdbOfCurrentBlock(memberAccess))
                {
                    // The cast cannot fail, because the filter above has already confirmed the
                    // block is an IFInstanceDataBlock.
                    var idb = (IFInstanceDataBlock)memberAccess.AccessedMember.Block;

                    foreach (var blockUsages in memberAccess.Usages)
                    {
                        // The visited set is seeded with the main safety block of the usage's
                        // runtime group. The walk therefore never climbs past that block, and if
                        // the current block is the main block the result is false straight away.
                        if (IsAccessToParentInstance(new HashSet<IFBlock> { blockUsages.UsedInRuntimegroup.MainBlocks.MainSafetyBlock }, m_Context.CurrentFBlock, idb))
                        {
                            // The warning text names the instance DB and the accessed member's
                            // full name, joined by a dot.
                            var message = FeedbackEntryFactory.CreateFeedbackEntry(
                                m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsages),
                                MessageClass.WARNING,
                                FeedbackMessage.DB_CALLER_PARENT_ACCESS_NOT_ALLOWED_BUT_GLOBAL,
                                blockUsages.UsedInBlock,
                                m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsages),
                                idb.Name + "." + memberAccess.AccessedMember.FullName);
                            result.Add(message);
                        }
                    }
                }
            }
            return result;
        }

        #endregion


        #region Private Methods

        private bool IsIdbBlockAndNotIdbOfCurrentBlock(IBlockAccess blockAccess)
        {
            // HasBlock is checked before Block is read, and the type test guards the cast on the
            // next line.
            if (blockAccess.AccessedMember.HasBlock && (blockAccess.AccessedMember.Block is IFInstanceDataBlock))
            {
                var idb = (IFInstanceDataBlock)blockAccess.AccessedMember.Block;
                // An instance DB without a function block is not reported.
                if (idb.HasFunctionBlock && (idb.FunctionBlock != m_Context.CurrentFBlock))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsAccessToParentInstance(HashSet<IFBlock> visitedParents, IFBlock currentBlock, IFInstanceDataBlock targetIdb)
        {
            // Blocks that were already visited end the branch with false. This keeps cyclic or
            // diamond-shaped call graphs from recursing forever and prevents repeated work.
            if (visitedParents.Contains(currentBlock))
            {
                return false;
            }
            visitedParents.Add(currentBlock);

            // Finds the callables in the current plain tree whose called code block is
            // currentBlock; Distinct removes repeats.
            foreach (IPlainCallable plainCallableBlock in m_Context.CurrentPlainTree.Callables.Where(
                t => t.CalledCodeBlock.Equals(currentBlock)).Distinct())
            {
                // Each distinct block that contains a call to the callable is a caller one level
                // up.
                foreach (var callerBlock in plainCallableBlock.AllCallsOfCallable.Select(t => t.ParentBlock.FBlock).Distinct())
                {
                    // The caller is tested before the recursion and before the visited check, so
                    // the main safety block can still match, even though the walk does not
                    // continue beyond it.
                    if (IsTargetIdbAccessedByChild(targetIdb, callerBlock))
                    {
                        return true;
                    }

                    // Depth-first climb: the first match anywhere up the chain ends the search
                    // with true.
                    if (IsAccessToParentInstance(visitedParents, callerBlock, targetIdb))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsTargetIdbAccessedByChild(IFInstanceDataBlock targetIdb, IFBlock parentBlock)
        {
            var parentFb = parentBlock as IFFunctionBlock;
            // Non-function blocks have no instance DBs, so they yield false.
            return (parentFb != null) && (parentFb.InstanceDataBlocks.Contains(targetIdb));
        }
        #endregion
    }
}
