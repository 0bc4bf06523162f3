/*
 * A semantic rule that reports an InvalidEdgeVariable error when an edge-detection gate or a
 * set/reset flip-flop uses an unsuitable identifier as its memory operand. Unsuitable means a
 * simple access in the input, output or local range, or a complex or decorated member that is not
 * fail-safe. Check resets its field state on every call, examines only nodes that carry an ident,
 * and returns at most one entry.
 */
namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.Feedback;


    internal class CheckEdgeMarkerAccess : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            var node = context.CurrentNode;

            if (node == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            m_Context = context;
            m_Result = new List<IFeedbackEntry>();

            if (node.HasIdent)
            {
                // Only these six gate types need a memory operand; every other gate returns an
                // empty list.
                if (node.GateType == GateType.PosEdge || node.GateType == GateType.NegEdge || node.GateType == GateType.PosEdge2 ||
                    node.GateType == GateType.NegEdge2 || node.GateType == GateType.SRFlipFlop || node.GateType == GateType.RSFlipFlop)
                {
                    CheckEdge();
                }
            }

            return m_Result;
        }

        private void CheckEdge()
        {
            var ident = m_Context.CurrentNode.Ident;

            var simpleAccess = ident as ISimpleAccessWrapper;

            // An ident that is not an ISimpleAccessWrapper is judged only by the member-kind test,
            // so a fail-safe complex or decorated member passes.
            if ((simpleAccess != null && (simpleAccess.Range == OperandRange.Input ||
                                          simpleAccess.Range == OperandRange.Output ||
                                          simpleAccess.Range == OperandRange.Local)) ||
                (ident.IsAnyKindContaining(IdentKind.ComplexMember, IdentKind.DecoratedMember) && !ident.IsFailSafe))
            {
                var newEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Error, FeedbackMessage.InvalidEdgeVariable,
                    m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode), new object[] { ident.VariableName });
                m_Result.Add(newEntry);
            }
        }

        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;
    }
}
