/*
 * Reports an error when the current node is wired to an F-pin, names a Vbs or Local variable, and
 * reaches through a member that belongs to an IFBlock and is an array element. Check stores the
 * context and a fresh result list in fields. CheckArrayElement then runs IsForbiddenArrayAccess,
 * which combines HasMemberAccess (with IsMemberOfFailsafeBlock) and IsArrayElementAccess, and adds
 * at most one entry. Input contacts get their own message. The fields hold the state of one Check
 * call at a time.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.SharedLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// Check for array element access in F-Access Area.
    /// </summary>
    [RuleSupport(HintCategory.OfflineOnlySoft, typeof(ISemanticRule))]
    internal class CheckArrayElementAccess : ISemanticRule
    {
        #region private fields

        /// <summary>
        /// Holds the entries of the current Check call. A new list is made on each call, so a list
        /// returned earlier is not changed by later calls.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Context of the current call, read by the private helpers instead of being passed to each
        /// of them.
        /// </summary>
        private ISemanticContext m_Context;
        /// <summary>
        /// Injected shared logic that decides whether the current context's node is connected to an
        /// F-pin.
        /// </summary>
        private readonly PinLogic m_PinLogic;
        
        #endregion

        #region constructors

        /// <summary>
        /// Create new instance of the <see cref="CheckArrayElementAccess"/> class. 
        /// </summary>
        /// <param name="pinLogic">The shared check logic to handle pins</param>
        public CheckArrayElementAccess(PinLogic pinLogic)
        {
            m_PinLogic = pinLogic;
        }

        #endregion

        #region Interface ImplementationS

        /// <summary>
        /// Checks for array element access in F-Access Area.
        /// </summary>
        /// <param name="context">The semantic context</param>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Every helper reads properties of CurrentNode, so a missing node is rejected before
            // any state is set.
            if (context.CurrentNode == null)
                throw new System.ArgumentException("context.CurrentNode must not be null!");

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;
            CheckArrayElement();

            return m_Result;
        }

        #endregion

        #region private methods

        private void CheckArrayElement()
        {
            m_Result = new List<IFeedbackEntry>();
            IFNode node = m_Context.CurrentNode;

            if (IsForbiddenArrayAccess(node))
            {
                // Error entry whose message is chosen by GetFeedbackMessageId, with an editor
                // definition pointing at the node and the variable name as the message argument.
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Section,
                    Automation.CommonServices.MessageClass.Error,
                    GetFeedbackMessageId(node),
                    m_Context.CurrentFBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                    node.Ident.VariableName);
                m_Result.Add(entry);
            }
        }

        private FeedbackMessage GetFeedbackMessageId(IFNode node)
        {
            // Input contacts get the Bit variant of the message; every other node gets the plain
            // ArrayElementAccess message.
            return node.IsInputContact
                       ? FeedbackMessage.ArrayElementAccessBit
                       : FeedbackMessage.ArrayElementAccess;
        }

        private bool IsForbiddenArrayAccess(IFNode node)
        {
            // The && short-circuits, so Ident.Member is read only after HasMemberAccess has
            // confirmed that the identifier has a member.
            return HasMemberAccess(node) && IsArrayElementAccess(node.Ident.Member);
        }

        private bool HasMemberAccess(IFNode node)
        {
            // All nested conditions must hold, and any failing one falls through to false. For
            // example, a Local identifier wired to an F-pin but without a member yields false.
            if (node.HasIdent)
            {
                if (m_PinLogic.IsConnectedToFPin(m_Context))
                {
                    if (node.Ident.IsAnyKindContaining(IdentKind.Vbs) ||
                        node.Ident.IsAnyKindContaining(IdentKind.Local))
                    {
                        if (node.Ident.HasMember)
                        {
                            return IsMemberOfFailsafeBlock(node.Ident.Member);
                        }
                    }
                }
            }

            return false;
        }

        private bool IsMemberOfFailsafeBlock(IFDataMember member)
        {
            // HasBlock is tested first so Block is not read when there is none; the type test then
            // accepts only IFBlock owners.
            return member.HasBlock && member.Block is IFBlock;
        }

        private bool IsArrayElementAccess(IFDataMember member)
        {
            // True when the member is flagged with the ARRAY data-member context.
            return member.AreYouA(DataMemberContext.ARRAY);
        }
        #endregion
    }
}
