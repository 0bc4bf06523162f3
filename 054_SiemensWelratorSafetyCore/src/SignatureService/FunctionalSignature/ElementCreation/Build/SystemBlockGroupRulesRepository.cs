/*
 * Merges the predicate-to-rule-set pairs from every coded system signature extension of every
 * plugin into one dictionary at construction. It then answers a rule query for a block with the
 * rules of the first pair whose predicate accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Extensions;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    internal class SystemBlockGroupRulesRepository : ISystemBlockGroupRulesRepository
    {
        private IDictionary<Func<IInstructionBlock, bool>, IGroupRules> m_GroupRulesMappings =
            new Dictionary<Func<IInstructionBlock, bool>, IGroupRules>();

        public SystemBlockGroupRulesRepository(IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
        {
            if (extensionPlugins == null)
            {
                throw new ArgumentNullException(nameof(extensionPlugins));
            }

            // Pairs are copied once here; adding a predicate key already present makes Add throw
            // ArgumentException.
            extensionPlugins.ForEach(t =>
                t.CodedSystemSignatureExtensions.ForEach(p =>
                    p.GetGroupRulesProviderPlugin().GetGroupRules().ForEach(r =>
                        m_GroupRulesMappings.Add(r))));
        }

        public IGroupRules GetGroupRules(IInstructionBlock instructionBlock)
        {
            // Predicates run in the dictionary's enumeration order and stop at the first that
            // returns true.
            IGroupRules r = m_GroupRulesMappings.FirstOrDefault(t => t.Key(instructionBlock)).Value;
            // When nothing matches, FirstOrDefault yields a default pair whose Value is null.
            if (r == null)
            {
                throw new NotImplementedException();
            }

            return r;
        }
    }
}
