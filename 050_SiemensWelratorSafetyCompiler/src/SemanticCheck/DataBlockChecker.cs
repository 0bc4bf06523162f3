/*
 * Runs the data block rules from the rule factory. PreCheck throws ArgumentException when the
 * context has no CurrentFBlock and sets the section type to Runtimegroup. This is the same setup
 * as BlockChecker, but without any walk over networks or nodes.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class DataBlockChecker : BaseChecker, ISemanticChecker
    {
        internal DataBlockChecker(ISemanticRuleFactory semanticRuleFactory)
        {
            SetRules(semanticRuleFactory.GetDataBlockSemanticRules());
        }
        protected override void PreCheck(ISemanticContext context)
        {
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null.");
            }

            context.SemanticContextSectionType = SemanticContextSectionType.Runtimegroup;
        }
    }
}
