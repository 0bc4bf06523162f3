/*
 * Rejects calls that a safety block may not make. Check does nothing unless the current node is a
 * call. A user call with an identifier goes to CheckUserCall, and a library call goes to
 * CheckFLibCall; each adds Error entries to the shared result list. A user call can yield two
 * entries: one for calling a main safety block and one for calling a block outside the allowed
 * role, group and origin combinations. A library call passes when it matches one of three
 * standard-library role, origin and group triples, or when its extension is a plain library block,
 * a plain library source block or is named F_UBLK.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    [RuleSupport(HintCategory.OfflineOnlySoft, typeof(ISemanticRule))]
    internal class CheckCallRestrictions : ISemanticRule
    {
        #region private fields

        /// <summary>
        /// Entries of the current Check call, filled by CheckUserCall and CheckFLibCall.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Context of the current call, read by both private checks.
        /// </summary>
        private ISemanticContext m_Context;

        #endregion

        #region Interface Implementations

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null) throw new System.ArgumentException("context.CurrentNode must not be null!");

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            var node = context.CurrentNode;
            // Non-call nodes return the empty list at once.
            if (!node.IsCall) return m_Result;

            if (node.IsUserCall && node.HasIdent)
                CheckUserCall();

            if (node.IsLibraryCall)
            {
                CheckFLibCall();
            }

            return m_Result;
        }

        #endregion

        #region private methods

        private void CheckUserCall()
        {
            // Checks the code block that the current call node is connected to.
            CheckUserCall(m_Context.CurrentNode.Connections.Callable.CalledCodeBlock);
        }

        private void CheckFLibCall()
        {
            // Without an identifier there is no called name for the message, so the library call
            // is not checked.
            if (m_Context.CurrentNode.HasIdent)
            {
                IFBlock calledFBlock = m_Context.CurrentNode.Connections.Callable.CalledCodeBlock;
                string calledName = m_Context.CurrentNode.Ident.VariableName;

                // OSS allows CALL F_TONR
                if (calledFBlock.FBlockExtension.Role == BlockMainRole.UserOrStdLibrary &&
                    calledFBlock.FBlockExtension.Origin == BlockOrigin.StandardLibrary &&
                    calledFBlock.FBlockExtension.Group == BlockGroup.F_TONR)
                    return;

                // OSS allows CALL F_TP
                if (calledFBlock.FBlockExtension.Role == BlockMainRole.UserOrStdLibrary &&
                    calledFBlock.FBlockExtension.Origin == BlockOrigin.StandardLibrary &&
                    calledFBlock.FBlockExtension.Group == BlockGroup.F_Timer)
                    return;

                // OSS allows CALL SF_ACK_
                if (calledFBlock.FBlockExtension.Role == BlockMainRole.Application &&
                    calledFBlock.FBlockExtension.Origin == BlockOrigin.StandardLibrary &&
                    calledFBlock.FBlockExtension.Group == BlockGroup.SF_ApplicationSafety)
                    return;

                // The as cast yields null when the extension is not an IFLibraryBlock, and the
                // null is treated as a forbidden call. A plain library block passes, and a library
                // block that is neither plain type nor named F_UBLK is rejected.
                IFLibraryBlock fi = calledFBlock.FBlockExtension as IFLibraryBlock;
                if (fi == null || (!(fi is IFPlainLibrarySourceBlock) && !(fi is IFPlainLibraryBlock) &&
                                   fi.BlockName != BlockName.F_UBLK))
                {
                    IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                        m_Context.Section,
                        Automation.CommonServices.MessageClass.Error,
                        FeedbackMessage.CallingBlockNotAllowed,
                        m_Context.CurrentFBlock,
                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(
                        m_Context.CurrentFBlock),
                        calledName);

                    m_Result.Add(entry);
                }
            }
        }

        private void CheckUserCall(IFBlock calledFBlock)
        {
            // This test does not return, so the group and origin checks below still run and may
            // add a second entry.
            if(m_Context.MainSafetyBlocks.Contains(calledFBlock))
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                m_Context.Section,
                Automation.CommonServices.MessageClass.Error,
                FeedbackMessage.CallingMainSafetyBlockNotAllowed,
                m_Context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(
                m_Context.CurrentFBlock),
                calledFBlock.BlockName);

                m_Result.Add(entry);
            }

            // Allowed F-blocks CALL
            if (calledFBlock.FBlockExtension.Role == BlockMainRole.UserOrStdLibrary 
                 && calledFBlock.FBlockExtension.Group == BlockGroup.F_TONR
                 && calledFBlock.FBlockExtension.Origin == BlockOrigin.UserCreatedBlock)
                return;
            // User-created blocks of group F_Function or SF_ApplicationSafety pass whatever their
            // role.
            if (calledFBlock.FBlockExtension.Group == BlockGroup.F_Function ||
                calledFBlock.FBlockExtension.Group == BlockGroup.SF_ApplicationSafety)
            {
                if (calledFBlock.FBlockExtension.Origin == BlockOrigin.UserCreatedBlock)
                    return;
            }

            // Reached by every block that matched no allowed case. A main safety block of group
            // F_Function that is not user-created gets both this entry and the main-block entry,
            // while a user-created one gets only the main-block entry.
            IFeedbackEntry newEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                m_Context.Section,
                Automation.CommonServices.MessageClass.Error,
                FeedbackMessage.CallingBlockNotAllowed,
                m_Context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(
                m_Context.CurrentFBlock),
                calledFBlock.BlockName);

            m_Result.Add(newEntry);
        }
        #endregion

    }
}
