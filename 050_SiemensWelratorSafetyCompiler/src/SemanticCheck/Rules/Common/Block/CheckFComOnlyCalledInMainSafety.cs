/*
 * Rejects calls of F-communication blocks outside the main safety blocks. If the current block is
 * one of the context's main safety blocks, Check returns at once with no entries. Otherwise it
 * scans the block's global CALL accesses whose target is an instance DB and keeps those whose
 * function block passes IsCommunicationBlock. It adds one error per usage, naming the function
 * block rather than the instance DB.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Reports the calls of F-communication blocks (through their instance DBs) in a block that is
    /// not the main safety block of a runtime group, one error per usage.
    /// </summary>
    internal class CheckFComOnlyCalledInMainSafety : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            var result = new List<IFeedbackEntry>();
            // The test uses the block object itself, so only a block found in MainSafetyBlocks
            // skips the scan.
            if (context.MainSafetyBlocks.Contains(context.CurrentFBlock))
            {
                return result;
            }
            IPlainSourceBlockContent content = context.GetKopFupContent(context.CurrentFBlock);
            // Only CALL accesses to a block that is an instance DB are kept; the type test makes
            // the cast below succeed.
            foreach (var blockAccess in content.PlainGlobalAccesses.BlockAccesses.Where(
                t => t.AccessType == AccessType.CALL && t.AccessedMember.HasBlock && t.AccessedMember.Block is IFInstanceDataBlock))
            {
                var idb = (IFInstanceDataBlock)blockAccess.AccessedMember.Block;
                // A DB without a function block is skipped before FunctionBlock is read.
                if (!idb.HasFunctionBlock || !IsCommunicationBlock(idb.FunctionBlock.FBlockExtension))
                {
                    continue;
                }
                foreach (var blockUsage in blockAccess.Usages)
                {
                    // The message names the function block, so two instance DBs of one
                    // communication block report the same name.
                    result.Add(FeedbackEntryFactory.CreateFeedbackEntry(
                        context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(context, blockUsage),
                        MessageClass.Error, FeedbackMessage.ErrCommBlockNotInMainSafety, blockUsage.UsedInBlock,
                        context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                        idb.FunctionBlock.BlockName));
                }
            }
            return result;
        }

        /// <summary>
        /// Plain-role blocks of the integrated or external library in either communication group, as
        /// <see cref="CheckFComBlockIdbsUsedMultiple"/> tells them.
        /// </summary>
        private static bool IsCommunicationBlock(IFBlockExtension fBlockExtension)
        {
            // All three must hold: plain role, integrated or external library origin, and
            // communication or legacy communication group.
            return fBlockExtension.Role == BlockMainRole.Plain &&
                   (fBlockExtension.Origin == BlockOrigin.IntegratedLibrary || fBlockExtension.Origin == BlockOrigin.ExternalLibrary) &&
                   (fBlockExtension.Group == BlockGroup.Communication || fBlockExtension.Group == BlockGroup.LegacyCommunication);
        }
    }
}
