/*
 * Reports an error when a process-image operand of the current node is read in the input range, or
 * written in the output range, while the node is not marked none-coded by the analyzer. Check
 * stores the context and a new result list in fields. CheckProcessImage then inspects the node and
 * asks IsReadableGate or IsWritableGate, depending on the operand range. Both helpers decide from
 * the cross-reference access kind and the gate type. They also add a syntax error themselves when
 * the access kind is missing or unrecognised.
 */
namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Check if the process image is accessed read or write according to coil access type.
    /// </summary>
    internal class CheckProcessImageAccess : ISemanticRule
    {
        #region Members
        /// <summary>
        /// Feedback for one Check call; a new list is assigned on every call, so lists returned
        /// earlier are not modified by later checks.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Context of the node being checked; set by Check before any private helper reads it.
        /// </summary>
        private ISemanticContext m_Context;
        #endregion Members

        #region Public Methods
        /// <summary>
        /// Checks process image access read or write according to coil access type.
        /// </summary>
        /// <param name="context">The context this rule is checked for</param>
        /// <returns>Entry containing feedback to show</returns>
        /// <exception cref="ArgumentException">
        /// <para> 1. context.CurrentNode must not be null! </para>
        /// </exception>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Validated before the fields are assigned, so a rejected context leaves the previous
            // field values in place.
            if (context.CurrentNode == null)
                throw new ArgumentException("context.CurrentNode must not be null!");
            m_Context = context;
            m_Result = new List<IFeedbackEntry>();
            CheckProcessImage();
            return m_Result;
        }

        #endregion

        #region Private Methods

        private void CheckProcessImage()
        {
            var fNode = m_Context.CurrentNode;
            // Only idents whose kind contains ProcessImage are checked; every other node yields
            // the empty list.
            if (!fNode.HasIdent || !fNode.Ident.IsAnyKindContaining(IdentKind.ProcessImage)) return;
            var identWrapper = fNode.Ident;
            // Range is read only through simple access wrappers; other wrapper types skip both
            // branches.
            var access = identWrapper as ISimpleAccessWrapper;
            // Because of the && order, IsReadableGate runs, and may add its syntax entry, only for
            // input-range operands; Range holds one value, so at most one branch applies.
            if (access != null && access.Range == OperandRange.Input && IsReadableGate(fNode))
            {
                if (!m_Context.Analyzer.IsNoneCoded(fNode))
                {
                    // Negated coils on fail-safe idents are exempt; the return also skips the
                    // output branch, which cannot match an input-range operand anyway.
                    if ((fNode.GateType == PlcLanguages.BlockLogic.FLDiagram.GateType.NCoil ||
                        fNode.GateType == PlcLanguages.BlockLogic.FLDiagram.GateType.NegCoil) &&
                         fNode.Ident.IsFailSafe)
                        return;

                    var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section,
                        MessageClass.Error,
                        FeedbackMessage.CanNotRead_IfhRangePa_VariableName,
                        m_Context.CurrentFBlock,
                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fNode),
                        identWrapper.VariableName);
                    m_Result.Add(feedbackEntry);
                }
            }
            if (access != null && access.Range == OperandRange.Output && IsWritableGate(fNode))
            {
                if (!m_Context.Analyzer.IsNoneCoded(fNode))
                {
                    var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section,
                       MessageClass.Error,
                       FeedbackMessage.CanNotWrite_Qp_VariableName,
                       m_Context.CurrentFBlock,
                       FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fNode),
                       identWrapper.VariableName);
                    m_Result.Add(feedbackEntry);
                }
            }
        }

        private bool IsReadableGate(Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode node)
        {
            // && binds tighter than ||, so this fires when there is no cross-reference location or
            // its kind is none of Read, Write and ReadWrite; the gate is then reported and treated
            // as not readable.
            if (!node.HasXRefLocation || CrossRefAccessKind.Read != node.XRefLocation.AccessKind && CrossRefAccessKind.Write != node.XRefLocation.AccessKind && CrossRefAccessKind.ReadWrite != node.XRefLocation.AccessKind)
            {
                var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                m_Context.Section,
                MessageClass.Error,
                FeedbackMessage.SYNTAX_x0,
                m_Context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                node.Ident.VariableName);
                m_Result.Add(feedbackEntry);
                return false;
            }

            if (node.XRefLocation.AccessKind == CrossRefAccessKind.Read || node.XRefLocation.AccessKind == CrossRefAccessKind.ReadWrite)
                return true;

            // A Write access still counts as readable on negated coils: Write on a plain coil
            // returns false, Write on an NCoil returns true.
            if (node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.NCoil || node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.NegCoil)
                return true;

            return false;
        }

        private bool IsWritableGate(Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode node)
        {
            // Same validity test and syntax entry as in IsReadableGate.
            if (!node.HasXRefLocation || CrossRefAccessKind.Read != node.XRefLocation.AccessKind && CrossRefAccessKind.Write != node.XRefLocation.AccessKind && CrossRefAccessKind.ReadWrite != node.XRefLocation.AccessKind)
            {
                var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                m_Context.Section,
                MessageClass.Error,
                FeedbackMessage.SYNTAX_x0,
                m_Context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                node.Ident.VariableName);
                m_Result.Add(feedbackEntry);
                return false;
            }

            // Mirror of IsReadableGate: Write or ReadWrite, or any valid kind on a negated coil,
            // makes the gate writable.
            if (node.XRefLocation.AccessKind == CrossRefAccessKind.Write || node.XRefLocation.AccessKind == CrossRefAccessKind.ReadWrite)
                return true;

            if (node.GateType == Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.NCoil || node.GateType == Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.NegCoil)
                return true;

            return false;
        }
        #endregion Private Methods
    }
}
