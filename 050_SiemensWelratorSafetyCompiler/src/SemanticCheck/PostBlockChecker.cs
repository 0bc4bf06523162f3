/*
 * Runs the post-block rules once per block, after BlockChecker has walked all its networks, so
 * they see the complete jump infos and MaxPathNumber. PreCheck requires CurrentFBlock, throwing
 * ArgumentException otherwise, and sets the section type to Runtimegroup.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class PostBlockChecker : BaseChecker, ISemanticChecker
    {
        internal PostBlockChecker(ISemanticRuleFactory semanticRuleFactory)
        {
            SetRules(semanticRuleFactory.GetPostBlockSemanticRules());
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
