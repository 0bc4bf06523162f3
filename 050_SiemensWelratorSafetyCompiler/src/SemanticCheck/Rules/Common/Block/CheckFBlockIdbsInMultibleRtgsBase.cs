/*
 * Template for rules that report instance DB calls in the current block. Check keeps the block's
 * global call accesses that target an instance DB. It then asks the derived class whether the DB's
 * function block is relevant and whether its usage breaks the rule. For each DB that passes, it
 * adds one error per usage with the derived message and parameters. Context is stored before any
 * abstract member runs, so overrides can read it.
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
    /// Reports the instance DBs called in the current block whose function block is of a relevant
    /// kind and that are used more than the derived rule allows, one error per usage.
    /// </summary>
    internal abstract class CheckFBlockIdbsInMultibleRtgsBase : ISemanticRule
    {
        /// <summary>
        /// Set at the start of every Check call and read by derived members, so one instance must
        /// not check two contexts at once.
        /// </summary>
        protected ISemanticContext Context { get; private set; }

        protected abstract FeedbackMessage FeedbackMessage { get; }

        protected abstract bool IsRelevantFunctionType(IFBlockExtension fBlockExtension);

        protected abstract IEnumerable<object> GetMessageParameters(IFInstanceDataBlock idb);

        protected abstract bool CheckMultipleUsage(IFInstanceDataBlock idb);

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            Context = context;
            var result = new List<IFeedbackEntry>();
            IPlainSourceBlockContent content = context.GetKopFupContent(context.CurrentFBlock);
            foreach (var blockAccess in content.PlainGlobalAccesses.BlockAccesses.Where(
                t => t.AccessType == AccessType.CALL && t.AccessedMember.HasBlock && t.AccessedMember.Block is IFInstanceDataBlock))
            {
                var idb = (IFInstanceDataBlock)blockAccess.AccessedMember.Block;
                // HasFunctionBlock guards the FunctionBlock access, and short-circuiting means
                // CheckMultipleUsage runs only for DBs of a relevant function type.
                if (!idb.HasFunctionBlock || !IsRelevantFunctionType(idb.FunctionBlock.FBlockExtension) || !CheckMultipleUsage(idb))
                {
                    continue;
                }
                foreach (var blockUsage in blockAccess.Usages)
                {
                    // Each usage gets its own error, so a DB called three times here gives three
                    // entries; GetMessageParameters is called again for each one.
                    result.Add(FeedbackEntryFactory.CreateFeedbackEntry(
                        context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(context, blockUsage),
                        MessageClass.Error, FeedbackMessage, blockUsage.UsedInBlock,
                        context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                        GetMessageParameters(idb).ToArray()));
                }
            }
            // Empty when no call passes the filters.
            return result;
        }
    }
}
