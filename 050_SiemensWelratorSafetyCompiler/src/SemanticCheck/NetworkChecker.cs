/*
 * Runs the network rules for the network that BlockChecker has set as CurrentNetwork. PreCheck
 * throws ArgumentException when none is set and switches the section type to Network.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class NetworkChecker : BaseChecker, ISemanticChecker
    {
        internal NetworkChecker(ISemanticRuleFactory semanticRuleFactory)
        {
            SetRules(semanticRuleFactory.GetNetworkSemanticRules());
        }

        protected override void PreCheck(ISemanticContext context)
        {
            if (context.CurrentNetwork == null)
            {
                throw new ArgumentException("context.CurrentNetwork must not be null.");
            }

            context.SemanticContextSectionType = SemanticContextSectionType.Network;
        }
    }
}
