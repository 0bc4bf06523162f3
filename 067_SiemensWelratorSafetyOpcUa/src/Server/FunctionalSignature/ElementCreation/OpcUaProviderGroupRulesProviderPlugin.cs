/*
 * Tells the signature builder which group rules apply to which instruction blocks. One static rule
 * set is defined. It contains the block root rule, WpcProvValidItemsDefFixed and WpcProvData both
 * listed under BlockRoot, and WpcProvDef listed under both BlockRoot and
 * WpcProvValidItemsDefFixed. GetGroupRules returns a single mapping whose predicate selects blocks
 * whose FBlockExtension is an OPC UA provider schema, so only those blocks get this rule set.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation
{
    class OpcUaProviderGroupRulesProviderPlugin: IGroupRulesProviderPlugin
    {
        /// <summary>
        /// Static, so every plugin instance shares one rule set. Each dictionary key is the same
        /// code group as the GroupRule it maps to.
        /// </summary>
        private static readonly IGroupRules s_GroupRulesForOpcUaProviderBlock =
            new GroupRules(
                new Dictionary<SystemElreViatemSignatureCodeGroup, GroupRule>
                {
                    {GroupRuleConstants.BlockRootRule.CodeGroup, GroupRuleConstants.BlockRootRule},
                    {SystemElreViatemSignatureCodeGroup.WpcProvValidItemsDefFixed, new GroupRule(SystemElreViatemSignatureCodeGroup.WpcProvValidItemsDefFixed, false, false, new[] { SystemElreViatemSignatureCodeGroup.BlockRoot }) },
                    {SystemElreViatemSignatureCodeGroup.WpcProvDef, new GroupRule(SystemElreViatemSignatureCodeGroup.WpcProvDef, false, false, new[] { SystemElreViatemSignatureCodeGroup.BlockRoot, SystemElreViatemSignatureCodeGroup.WpcProvValidItemsDefFixed }) },
                    {SystemElreViatemSignatureCodeGroup.WpcProvData, new GroupRule(SystemElreViatemSignatureCodeGroup.WpcProvData, false, false, new[] { SystemElreViatemSignatureCodeGroup.BlockRoot }) }
                },
                0);

        #region IGroupRulesProviderPlugin

        /// <summary>
        /// Returns the same dictionary instance on every call, so changes a caller makes to it are
        /// seen by later callers.
        /// </summary>
        public IDictionary<Func<IInstructionBlock, bool>, IGroupRules> GetGroupRules()
        {
            return m_GroupRulesMappings;
        }

        /// <summary>
        /// Keyed by predicate delegates. The rule set applies to every block for which the key
        /// returns true.
        /// </summary>
        IDictionary<Func<IInstructionBlock, bool>, IGroupRules> m_GroupRulesMappings =
            new Dictionary<Func<IInstructionBlock, bool>, IGroupRules>
            {
                {
                    block =>
                    {
                        // Blocks that are not IFBlock become null here.
                        var fBlock = block.Block as IFBlock;
                        // With a null fBlock the conditional access yields null, and null is never
                        // IFOpcUaProviderSchema, so non-IFBlock blocks get false instead of an
                        // exception.
                        return fBlock?.FBlockExtension is IFOpcUaProviderSchema;
                    },
                    s_GroupRulesForOpcUaProviderBlock
                },

            };
        #endregion
    }
}
