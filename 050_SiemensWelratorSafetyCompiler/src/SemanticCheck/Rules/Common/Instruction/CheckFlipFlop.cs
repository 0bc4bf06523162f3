/*
 * Warns when an SR or RS flip-flop's own operand also appears as an input contact in the logic
 * feeding its second input. The second input is chosen with ElementAt(1). SearchForOperand walks
 * the input tree depth-first through Connections.Inputs and stops at the first match. As a result,
 * each flip-flop gets at most one warning. The rule keeps no fields, and each Check builds its own
 * result list.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System;
using Gate = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType;
using Feed = Siemens.Welrator.Safety.Interface.FeedbackMessage;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    internal class CheckFlipFlop : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            List<IFeedbackEntry> result = new List<IFeedbackEntry>();
            if (context.CurrentNode.GateType == Gate.SR || context.CurrentNode.GateType == Gate.RS)
            {
                // Matching is by plain string equality of VariableName.
                if (SearchForOperand(context.CurrentNode.Ident.VariableName, context.CurrentNode.Connections.Inputs.ElementAt(1)))
                {
                    IFeedbackEntry feedback = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, Siemens.Automation.CommonServices.MessageClass.Warning, Feed.FF_RS_SR_SameLabel,
                                                            context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(context.CurrentNode),
                                                            context.CurrentNode.Ident.VariableName);
                    result.Add(feedback);
                }
            }
            return result;
        }

        private bool SearchForOperand(string operand, IFNode rootNode)
        {
            if (rootNode.HasIdent)
            {
                // Only input contacts count as a match; other nodes with the same identifier do
                // not match, but their inputs are still searched.
                if (rootNode.IsInputContact)
                {
                    if (rootNode.Ident.VariableName == operand)
                    {
                        return true;
                    }
                }
            }

            // Recursion depth equals the depth of the input tree below the second input.
            foreach (var inputNode in rootNode.Connections.Inputs)
            { 
                if (SearchForOperand(operand, inputNode))
                {
                    return true;
                }
            }

            return false;
        }

    }
}
