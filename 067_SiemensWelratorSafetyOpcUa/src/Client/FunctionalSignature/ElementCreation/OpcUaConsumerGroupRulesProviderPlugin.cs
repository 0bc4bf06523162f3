/*
 * Maps two kinds of instruction block to group rule sets: blocks whose F-block extension is a
 * consumer response schema get the response rules, and blocks with a request schema get the
 * request rules. Both rule sets are static and shared by all instances, and each carries 0 as its
 * second constructor argument.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Fom;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation
{
    internal class OpcUaConsumerGroupRulesProviderPlugin : IGroupRulesProviderPlugin
    {
        /// <summary>
        /// Request blocks get only the block root rule.
        /// </summary>
        static readonly IGroupRules s_GroupRulesForOpcUaConsumerRequestBlock = new GroupRules(new Dictionary<SystemElreViatemSignatureCodeGroup, GroupRule>
        {
            { GroupRuleConstants.BlockRootRule.CodeGroup, GroupRuleConstants.BlockRootRule }
        }, 0);

        /// <summary>
        /// The response rules add the Poi and Fois pairs; each of them passes false, false and a
        /// group list, where PoiFalses names BlockRoot and PoiTrues, while FoisTrues names
        /// BlockRoot and FoisFalses, so the two pairs name each other the opposite way round.
        /// </summary>
        static readonly IGroupRules s_GroupRulesForOpcUaConsumerResponseBlock = new GroupRules(new Dictionary<SystemElreViatemSignatureCodeGroup, GroupRule>
        {
            { GroupRuleConstants.BlockRootRule.CodeGroup, GroupRuleConstants.BlockRootRule },
            { SystemElreViatemSignatureCodeGroup.FBlockRootPoiTrues, new GroupRule(SystemElreViatemSignatureCodeGroup.FBlockRootPoiTrues, false, false, new[] { SystemElreViatemSignatureCodeGroup.BlockRoot }) },
            { SystemElreViatemSignatureCodeGroup.FBlockRootPoiFalses, new GroupRule(SystemElreViatemSignatureCodeGroup.FBlockRootPoiFalses, false, false, new[] { SystemElreViatemSignatureCodeGroup.BlockRoot, SystemElreViatemSignatureCodeGroup.FBlockRootPoiTrues }) },
            { SystemElreViatemSignatureCodeGroup.FBlockRootFoisFalses, new GroupRule(SystemElreViatemSignatureCodeGroup.FBlockRootFoisFalses, false, false, new[] { SystemElreViatemSignatureCodeGroup.BlockRoot }) },
            { SystemElreViatemSignatureCodeGroup.FBlockRootFoisTrues, new GroupRule(SystemElreViatemSignatureCodeGroup.FBlockRootFoisTrues, false, false, new[] { SystemElreViatemSignatureCodeGroup.BlockRoot, SystemElreViatemSignatureCodeGroup.FBlockRootFoisFalses }) },
        }, 0);

        /// <summary>
        /// The ?. makes a block that is not an IFBlock, or has no extension, fail the is-test
        /// instead of throwing, so it matches neither predicate.
        /// </summary>
        readonly IDictionary<Func<IInstructionBlock, bool>, IGroupRules> m_GroupRulesMappings = new Dictionary<Func<IInstructionBlock, bool>, IGroupRules>
        {
            { (block) => (block.Block as IFBlock)?.FBlockExtension is IFOpcConsumerResponseSchema, s_GroupRulesForOpcUaConsumerResponseBlock },
            { (block) => (block.Block as IFBlock)?.FBlockExtension is IFOpcConsumerRequestSchema, s_GroupRulesForOpcUaConsumerRequestBlock }
        };

        /// <summary>
        /// Returns the instance's own dictionary rather than a copy, so a caller's changes are seen
        /// by later calls.
        /// </summary>
        public IDictionary<Func<IInstructionBlock, bool>, IGroupRules> GetGroupRules() => m_GroupRulesMappings;
    }
}
