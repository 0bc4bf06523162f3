/*
 * Semantic rule run per F-block that reports an error for each write to a consumer-group block
 * whose target block is also accessed from a code block in a different runtime group. Check stores
 * the context and a fresh result list in fields, and the private helpers then read m_Context and
 * append to m_Result. Both fields must therefore be set before any helper runs, and each call
 * rebuilds them.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Common.Exceptions;
using Siemens.Welrator.Safety.Compiler.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Semantic check which checks if a consumer safety function is used by multiple runtime groups at the same time.
    /// </summary>
    internal class IsConsumerUsedByMultipleRtgsCheck : ISemanticRule
    {
        /// <summary>
        /// Filled by CheckSingleBlockUsage during one Check call, returned as its result, and
        /// replaced at the start of the next call.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;

        /// <inheritdoc />
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // The rule needs an F-block to read content from, so a null one is an argument error
            // rather than an empty result.
            if (context.CurrentFBlock == null)
            {
                throw new System.ArgumentException("context.CurrentFBlock must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            // The KOP/FUP content of the current block supplies both its global accesses and,
            // through FRuntimegroup, the runtime group that is compared against other trees.
            IPlainSourceBlockContent plainSourceBlockContent = m_Context.GetKopFupContent(m_Context.CurrentFBlock);

            // Runtimegroup supplement is computed separately -> get all blocks accesses with the access type writing
            IEnumerable<IBlockAccess> consumerAccesses = plainSourceBlockContent.PlainGlobalAccesses.BlockAccesses.Where(b =>
                b.AccessType == Siemens.Welrator.Safety.Interface.TreeBuilder.AccessType.Writing &&
                b.AccessedMember.HasBlock &&
                IsConsumerBlock(b.AccessedMember.Block));

            // The same cross-group test runs for every usage of a matching access, and its outcome
            // depends only on the access. An offending access with three usages therefore yields
            // three error entries, one per usage location.
            foreach (IBlockAccess consumerAccess in consumerAccesses)
            {
                foreach (IBlockUsages blockUsage in consumerAccess.Usages)
                {
                    CheckSingleBlockUsage(plainSourceBlockContent, consumerAccess, blockUsage);
                }
            }

            return m_Result;
        }

        /// <summary>
        /// True only for an IFBlock in the Consumer group; a block that is not an IFBlock never
        /// counts.
        /// </summary>
        private bool IsConsumerBlock(IOfflineBlockBase block)
        {
            if (block is IFBlock fBlock)
            {
                FBlockExtensions.BlockGroup bottomGroup = fBlock.FBlockExtension.Group;

                return bottomGroup.Equals(FBlockExtensions.BlockGroup.Consumer);
            }
            return false;
        }

        private void CheckSingleBlockUsage(IPlainSourceBlockContent plainSourceBlockContent, IBlockAccess blockAccess, IBlockUsages blockUsage)
        {
            if (IsBlockUsedInOtherRuntimegroup(plainSourceBlockContent, blockAccess))
            {
                // Falls back to the fixed text when the accessed member or its block is null, so
                // the message always gets a name argument.
                string blockName = blockAccess.AccessedMember?.Block?.Name ?? "UnkownBlock";

                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                    MessageClass.kMsgClassError,
                    FeedbackMessage.SafetyFunctionIsUsedByMultipleRtgs,
                    blockUsage.UsedInBlock,
                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                    blockName);

                m_Result.Add(feedbackEntry);
            }
        }

        private bool IsBlockUsedInOtherRuntimegroup(IPlainSourceBlockContent plainSourceBlockContent, IBlockAccess blockAccess)
        {
            // Trees whose runtime group equals the current one are skipped. In the rest, any code
            // block with an access of any type, not just writes, to the same block counts as a
            // use.
            IEnumerable<IPlainSourceBlockContent> foundUsages = m_Context.Analyzer.PlainTrees
                .Where(t => !t.Runtimegroup.Equals(plainSourceBlockContent.FRuntimegroup))
                .SelectMany(t => t.GetAllCodeBlocks())
                .Where(m => m.PlainGlobalAccesses.BlockAccesses.Any(b => b.AccessedMember.HasBlock && b.AccessedMember.Block.Equals(blockAccess.AccessedMember.Block)));

            return foundUsages.Any();
        }
    }
}
