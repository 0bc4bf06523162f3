/*
 * Runs the post-check rules from the rule factory with the section type set to Cpu; unlike the
 * block checkers, its PreCheck needs no current block, network or node.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class PostChecker : BaseChecker, ISemanticChecker
    {
        internal PostChecker(ISemanticRuleFactory semanticRuleFactory)
        {
            SetRules(semanticRuleFactory.GetPostCheckSemanticRules());
        }

        protected override void PreCheck(ISemanticContext context)
        {
            context.SemanticContextSectionType = SemanticContextSectionType.Cpu;
        }
    }
}
