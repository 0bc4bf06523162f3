/*
 * Rejects any access from the current block to an FB template. Check requires a current block and
 * scans every global block access whose target has the FbTemplate block type, whatever the access
 * type. It adds one error per usage, naming the template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Reports every access of the current block to a member of an FB template, one error per
    /// usage: the safety program must not access FB templates.
    /// </summary>
    internal class CheckFbTemplateAccessNotAllowed : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // The null test runs before GetKopFupContent is asked for the block's content.
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            }

            var result = new List<IFeedbackEntry>();

            IPlainSourceBlockContent content = context.GetKopFupContent(context.CurrentFBlock);
            // No AccessType filter is applied, so any kind of access to a template counts;
            // HasBlock guards the BlockType read.
            foreach (var blockAccess in content.PlainGlobalAccesses.BlockAccesses.Where(
                t => t.AccessedMember.HasBlock && t.AccessedMember.Block.BlockType == BlockClass.FbTemplate))
            {
                foreach (var blockUsage in blockAccess.Usages)
                {
                    // A template accessed at two places yields two errors with the same block
                    // name.
                    result.Add(FeedbackEntryFactory.CreateFeedbackEntry(
                        context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(context, blockUsage),
                        MessageClass.Error, FeedbackMessage.FbTemplateAccessNotAllowed, blockUsage.UsedInBlock,
                        context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                        blockAccess.AccessedMember.Block.BlockName));
                }
            }

            return result;
        }
    }
}
