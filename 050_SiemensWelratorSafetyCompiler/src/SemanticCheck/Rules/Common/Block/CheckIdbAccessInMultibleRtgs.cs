/*
 * Runs over every CALL access in the current block whose target is an instance DB. It adds an FB02
 * warning for each usage of that access if any code block in a plain tree of a different runtime
 * group also has a callable with the same instance DB. The state is set by Check and used by the
 * private helpers: m_Context holds the context and m_Result collects the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Check if an instance DB called in the current block is also used as instance DB in another runtime group.
    /// </summary>
    internal class CheckIdbAccessInMultibleRtgs : ISemanticRule
    {
        #region Members
        /// <summary>
        /// Recreated on every Check call and returned by it;
        /// CheckGlobalIdbAccessInAnotherRuntimegroup appends to it.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Stored so that the helpers can reach the analyzer, the plain trees and the feedback
        /// helpers.
        /// </summary>
        private ISemanticContext m_Context;
        #endregion

        #region ISemanticRule Members

        /// <summary>
        /// Returns a feedback entry list. Is executed for each safety block in the project.
        /// </summary>
        /// <param name="context">Semantic check context. With access blocks that encapsulates the current block.</param>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            }
            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            IPlainSourceBlockContent plainSourceBlockContent = m_Context.GetKopFupContent(m_Context.CurrentFBlock);

            // Only CALL accesses count; reads or writes of an instance DB's members are not
            // examined by this rule. HasBlock is checked before Block is type-tested.
            foreach (var blockAccess in plainSourceBlockContent.PlainGlobalAccesses.BlockAccesses.Where(
                t => (t.AccessType == AccessType.CALL) && t.AccessedMember.HasBlock && (t.AccessedMember.Block is IFInstanceDataBlock)))
            {
                // The cross-group test depends only on the access, not on the usage. So every
                // usage of one access gets a warning, or none of them does, and the search is
                // repeated for each usage.
                foreach (var blockUsage in blockAccess.Usages)
                {
                    CheckGlobalIdbAccessInAnotherRuntimegroup(plainSourceBlockContent, blockAccess, blockUsage);
                }
            }
            return m_Result;
        }

        private void CheckGlobalIdbAccessInAnotherRuntimegroup(
            IPlainSourceBlockContent plainSourceBlockContent, IBlockAccess blockAccessedInstanceDataBlock, IBlockUsages blockUsage)
        {
            // The message names the instance DB by full qualified name and the block that calls
            // it.
            if (IsInstanceDataBlockUsedGloballyCalledInOtherRuntimegroup(plainSourceBlockContent, blockAccessedInstanceDataBlock))
            {
                IFeedbackEntry message = FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                    MessageClass.WARNING, FeedbackMessage.FB02, blockUsage.UsedInBlock,
                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                    m_Context.Analyzer.SemanticCheckHelper.GetFullQualifiedName(blockAccessedInstanceDataBlock.AccessedMember),
                    blockUsage.UsedInBlock.Name);
                m_Result.Add(message);
            }
        }

        private bool IsInstanceDataBlockUsedGloballyCalledInOtherRuntimegroup(
            IPlainSourceBlockContent plainSourceBlockContent, IBlockAccess blockAccessedInstanceDataBlock)
        {
            // Plain trees are selected by runtime group inequality with the current block's group,
            // and all of their code blocks are flattened into one sequence.
            foreach (var codeBlock in
                m_Context.Analyzer.PlainTrees.Where(
                    t => !t.Runtimegroup.Equals(plainSourceBlockContent.FRuntimegroup)).SelectMany(t => t.GetAllCodeBlocks()))
            {
                // A single matching callable in any other group is enough; the search returns at
                // the first hit.
                if (codeBlock.Callables.Any(
                    t => t.HasInstanceDataBlock && t.InstanceDataBlock.Equals(blockAccessedInstanceDataBlock.AccessedMember.Block)))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
