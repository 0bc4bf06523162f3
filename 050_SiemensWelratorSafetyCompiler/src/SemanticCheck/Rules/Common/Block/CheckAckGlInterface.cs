/*
 * Reports an error for each static member of a safety user block that holds an F_ACK_GL library
 * block as a multi-instance that no multi-instance call in the current runtime group uses. Check
 * first filters the current block with IsSafetyUserBlock and then walks its statics. For each
 * member, IsMultiInstanceInterfaceUsed searches the analyzer's call infos for a matching call,
 * while IsAckGlMultiInstanceDeep and IsAckGlMultiInstance inspect the member's multi-instances.
 * CreateFeedbackMessage adds one entry per offending member to the list that Check returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal class CheckAckGlInterface : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            }

            var fBlock = context.CurrentFBlock;
            var feedbackEntries = new List<IFeedbackEntry>();
            // Blocks that fail the role, origin, group or lock test, or that have no statics,
            // yield an empty list.
            if (IsSafetyUserBlock(fBlock.FBlockExtension) && fBlock.BlockInterface.HasStatics)
            {
                foreach (var fDataMember in fBlock.BlockInterface.Statics.Children)
                {
                    // A member is reported only if no matching call uses it and at least one of
                    // its multi-instances is an F_ACK_GL block.
                    if (!IsMultiInstanceInterfaceUsed(fDataMember, context) && IsAckGlMultiInstanceDeep(fDataMember))
                    {
                        CreateFeedbackMessage(fDataMember, context, feedbackEntries);
                    }
                }
            }

            return feedbackEntries;
        }

        private bool IsSafetyUserBlock(IFBlockExtension fBlockExtension)
        {
            // All four conditions must hold: USER role, MANUFACTURER origin, SAFETY group, and not
            // a know-how protected and locked plain code block.
            return fBlockExtension.Role.Equals(BlockMainRole.USER) &&
                   fBlockExtension.Origin == BlockOrigin.MANUFACTURER &&
                   fBlockExtension.Group == BlockGroup.SAFETY &&
                   !fBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked;
        }

        private bool IsMultiInstanceInterfaceUsed(Siemens.Welrator.Safety.Interface.FOM.IFDataMember staticMember,
            ISemanticContext context)
        {
            // Returning true for members outside the STATICS context makes Check skip them, as if
            // they were used.
            if (!staticMember.AreYouA(Siemens.Welrator.Safety.Interface.FOM.DataMemberContext.STATICS))
            {
                return true;
            }

            foreach (KeyValuePair<IFNode, SemanticCallInfo> keyValuePair in context.Analyzer.CallInfos)
            {
                IFNode key = keyValuePair.Key;
                SemanticCallInfo value = keyValuePair.Value;
                // A call counts only if it is a multi-instance call located in the current block,
                // names this member as its instance and runs in the runtime group of the current
                // plain tree; the first such call ends the search.
                if (value.IsMultiInstance &&
                    context.CurrentFBlock.Name == key.ParentBlock.Name &&
                    value.MultiInstanceName == staticMember.Name &&
                    value.RtgOfCallNode == context.CurrentPlainTree.Runtimegroup.Name)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsAckGlMultiInstanceDeep(Siemens.Welrator.Safety.Interface.FOM.IFDataMember fDataMember)
        {
            // Filters AllMembers down to multi-instance members and stops at the first one whose
            // block is F_ACK_GL; a member with no multi-instances gives false.
            return (from t in fDataMember.AllMembers
                where t.IsMultiInstance
                select t).Any(t => IsAckGlMultiInstance(t));
        }

        private bool IsAckGlMultiInstance(Siemens.Welrator.Safety.Interface.FOM.IFDataMember fDataMember)
        {
            if (fDataMember.HasMultiInstanceBlock)
            {
                if (!(fDataMember.MultiInstanceBlock is Siemens.Welrator.Safety.Interface.FOM.IFBlock fBlock))
                {
                    return false;
                }

                // Only a block with an IFLibraryBlock extension whose display name equals F_ACK_GL
                // matches; non-IFBlock instances were already rejected above.
                return fBlock.FBlockExtension is IFLibraryBlock &&
                       fBlock.GetFBlockExtension<IFLibraryBlock>().LibraryPartDisplayName.Equals("F_ACK_GL");
            }

            return false;
        }

        private void CreateFeedbackMessage(Siemens.Welrator.Safety.Interface.FOM.IFDataMember fDataMember,
            ISemanticContext context, List<IFeedbackEntry> feedbackEntries)
        {
            // The block name and the member name are passed as the message parameters.
            var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.ERROR,
                FeedbackMessage.ERROR_DB_ACK_GL_NOT_USEABLE, context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition((IOfflineBlockBase) context.CurrentFBlock),
                context.CurrentFBlock.Name, fDataMember.Name);
            feedbackEntries.Add(feedbackEntry);
        }
    }
}
