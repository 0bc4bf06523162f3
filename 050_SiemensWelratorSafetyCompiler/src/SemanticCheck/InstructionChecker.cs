/*
 * Runs the instruction rules for one node; BlockChecker sets CurrentNode before each call.
 * PreCheck throws ArgumentException without a current node and switches the section type to
 * Network, which BlockChecker resets to Runtimegroup for the next node.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class InstructionChecker : BaseChecker, ISemanticChecker
    {
        internal InstructionChecker(ISemanticRuleFactory semanticRuleFactory)
        {
            SetRules(semanticRuleFactory.GetInstructionSemanticRules());
        }

        protected override void PreCheck(ISemanticContext context)
        {
            if (context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null.");
            }

            context.SemanticContextSectionType = SemanticContextSectionType.Network;
        }
    }
}
