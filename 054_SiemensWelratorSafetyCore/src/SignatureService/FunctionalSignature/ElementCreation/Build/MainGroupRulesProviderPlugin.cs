/*
 * Supplies the group rule sets for three kinds of instruction blocks: those for which IsFob is
 * true, and those whose extension block name is CoverInstanceDbMappingData or
 * CommunicationCoverInstanceDbMappingData. Each kind is paired with a predicate over
 * IInstructionBlock in one dictionary. GetGroupRules hands that dictionary out, so a caller can
 * test a block against each predicate and take the IGroupRules paired with the one that matches.
 * The three rule sets are static tables that map a SystemElreViatemSignatureCodeGroup to its
 * GroupRule, each starting with the shared block root rule. Nothing here changes the tables after
 * they are built.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

using BlockName = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockName;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    /// <summary>
    /// Keeps no state besides the mapping field. The three IGroupRules it pairs with predicates are
    /// static, so every instance of this plugin hands out the same rule objects. A consumer such as
    /// SystemBlockGroupRulesRepository copies the pairs of each provider plugin it reaches while it
    /// is being constructed. Edits made later to this instance's dictionary therefore do not reach
    /// a repository that already exists.
    /// </summary>
    internal class MainGroupRulesProviderPlugin : IGroupRulesProviderPlugin
    {
        /// <summary>
        /// The keys are predicates rather than values to look up: separately written lambdas are
        /// distinct delegates, so callers enumerate the pairs and invoke each key on the block
        /// instead of searching by key. The IsFob test comes first, then the two extension block
        /// name tests. If one block satisfied more than one predicate, the rule set chosen would
        /// depend on the order in which the caller enumerates the dictionary. This instance field
        /// can refer to the static rule fields declared below it, because static fields are
        /// initialized before any instance field initializer runs.
        /// </summary>
        private IDictionary<Func<IInstructionBlock, bool>, IGroupRules> m_GroupRulesMappings =
            new Dictionary<Func<IInstructionBlock, bool>, IGroupRules>
            {
                { block => block.IsFob, GroupRulesForFob },
                {
                    block => block.IsBlockWithExtensionBlockName(BlockName.CoverInstanceDbMappingData),
                    GroupRulesForCoverBlock
                },
                {
                    block => block.IsBlockWithExtensionBlockName(BlockName.CommunicationCoverInstanceDbMappingData),
                    GroupRulesForCommunicationCoverBlock
                }
            };

        /// <summary>
        /// Rule set for blocks where IsFob is true: 24 entries, the block root rule followed by 23
        /// GroupRule objects. Each rule built here passes its own group, two flags, then
        /// CrossReferenceGroup and zero or more further groups. Both flags are true only for
        /// ConstantCrossReferenceGroup, ProgramSectionUserImplicitGroup,
        /// InstanceDBCrossReferenceUserGroup, ExportToHmiReferenceUserGroup,
        /// ProgramSectionUserExplicitGroup and ParameterOutputDBPropertyGroup; every other rule
        /// here has both false. Several entries come in threes: ExportToHmiReferenceGroup lists
        /// only CrossReferenceGroup, ExportToHmiReferenceUserGroup adds ExportToHmiReferenceGroup,
        /// and ExportToTiaOnlineReferenceGroup lists both. The initializer calls Add, so a repeated
        /// key would throw during static initialization, surfacing as TypeInitializationException.
        /// </summary>
        private static readonly IGroupRules GroupRulesForFob = new GroupRules(
            new Dictionary<SystemElreViatemSignatureCodeGroup, GroupRule>
            {
                {GroupRuleConstants.BlockRootRule.CodeGroup, GroupRuleConstants.BlockRootRule},
                {
                    SystemElreViatemSignatureCodeGroup.ParameterImplicitCrossReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterImplicitCrossReferenceGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ParameterCrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ParameterCrossReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterCrossReferenceGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.LocalVariableImplicitCrossReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.LocalVariableImplicitCrossReferenceGroup, false,
                        false, SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceGroup, 
                        SystemElreViatemSignatureCodeGroup.ConstantCrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ConstantCrossReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ConstantCrossReferenceGroup, true, true,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ParameterCrossReferenceUserGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterCrossReferenceUserGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ConstantCrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceUserGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceUserGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ConstantCrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ParameterCrossReferenceUserGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ImportFromPdmUserGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ImportFromPdmUserGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ConstantCrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ParameterCrossReferenceUserGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ProgramSectionReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ProgramSectionReferenceGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ProgramSectionUserImplicitGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ProgramSectionUserImplicitGroup, true, true,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ProgramSectionReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockReferenceGroup, false,
                        false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ProgramSectionReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ProgramSectionUserImplicitGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.InstanceDBCrossReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.InstanceDBCrossReferenceGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.InstanceDBCrossReferenceUserGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.InstanceDBCrossReferenceUserGroup, true, true,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.InstanceDBCrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockPropertyGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockPropertyGroup, false,
                        false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.InstanceDBCrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.InstanceDBCrossReferenceUserGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ExportToHmiReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ExportToHmiReferenceGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ExportToHmiReferenceUserGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ExportToHmiReferenceUserGroup, true, true,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ExportToHmiReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ExportToTiaOnlineReferenceGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ExportToTiaOnlineReferenceGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ExportToHmiReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ExportToHmiReferenceUserGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ProgramSectionUserGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ProgramSectionUserGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ProgramSectionUserExplicitGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ProgramSectionUserExplicitGroup, true, true,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ProgramSectionUserGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ParameterOutputPropertyGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterOutputPropertyGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ProgramSectionUserGroup,
                        SystemElreViatemSignatureCodeGroup.ProgramSectionUserExplicitGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ReferenceInputDBPropertyGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ReferenceInputDBPropertyGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ParameterOutputDBPropertyGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterOutputDBPropertyGroup, true, true,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ReferenceInputDBPropertyGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.InstanceDBPropertyGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.InstanceDBPropertyGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ReferenceInputDBPropertyGroup,
                        SystemElreViatemSignatureCodeGroup.ParameterOutputDBPropertyGroup)
                }
            }, 0);

        /// <summary>
        /// Rule set for blocks whose extension block name is CoverInstanceDbMappingData: the block
        /// root rule and 10 GroupRule objects. Both flags are true for ReferenceInputDBGroup and
        /// ParameterOutputDBGroup. ParameterOutputParameterGroup is the only rule in this class
        /// built with true then false. The threefold pattern recurs: ReferenceInputGroup, then
        /// ReferenceInputDBGroup adding it, then LocalVariableCrossReferenceUserGroup listing both.
        /// Keys shared with the IsFob table carry their own lists here:
        /// LocalVariableCrossReferenceUserGroup names the two ReferenceInput groups instead of the
        /// local variable, constant and parameter user groups. Editing one table therefore leaves
        /// the other unchanged.
        /// </summary>
        private static readonly IGroupRules GroupRulesForCoverBlock = new GroupRules(
            new Dictionary<SystemElreViatemSignatureCodeGroup, GroupRule>
            {
                {GroupRuleConstants.BlockRootRule.CodeGroup, GroupRuleConstants.BlockRootRule},
                {
                    SystemElreViatemSignatureCodeGroup.ReferenceInputGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ReferenceInputGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ReferenceInputDBGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ReferenceInputDBGroup, true, true,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ReferenceInputGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceUserGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.LocalVariableCrossReferenceUserGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ReferenceInputGroup,
                        SystemElreViatemSignatureCodeGroup.ReferenceInputDBGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ParameterOutputGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterOutputGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ParameterOutputDBGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterOutputDBGroup, true, true,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ParameterOutputGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ImportFromPdmUserGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ImportFromPdmUserGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ParameterOutputGroup,
                        SystemElreViatemSignatureCodeGroup.ParameterOutputDBGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ReferenceInputParameterGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ReferenceInputParameterGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ParameterOutputParameterGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterOutputParameterGroup, true, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ParameterOutputDatablockGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterOutputDatablockGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ParameterOutputParameterGroup)
                },
                {
                    SystemElreViatemSignatureCodeGroup.ParameterOutputDatablockPropertyGroup,
                    new GroupRule(SystemElreViatemSignatureCodeGroup.ParameterOutputDatablockPropertyGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup,
                        SystemElreViatemSignatureCodeGroup.ParameterOutputParameterGroup)
                }
            }, 0);

        /// <summary>
        /// Rule set for blocks whose extension block name is
        /// CommunicationCoverInstanceDbMappingData: the block root rule plus five rules, each with
        /// both flags false and CrossReferenceGroup as its only listed group. Unlike the two tables
        /// above, it uses index initializers, which assign through the indexer, so a repeated key
        /// would replace the earlier entry instead of throwing.
        /// CommunicationUserDataBlockPropertyGroup and CommunicationUserDataBlockReferenceGroup
        /// also appear in the IsFob table, where they list InstanceDB or ProgramSection groups
        /// besides CrossReferenceGroup; here they list nothing more. Like the other tables, it is
        /// built once, when the class is initialized.
        /// </summary>
        private static readonly IGroupRules GroupRulesForCommunicationCoverBlock = new GroupRules(
            new Dictionary<SystemElreViatemSignatureCodeGroup, GroupRule>
            {
                [GroupRuleConstants.BlockRootRule.CodeGroup] = GroupRuleConstants.BlockRootRule,
                [SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockGroup] =
                    new GroupRule(SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup),
                [SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockPropertyGroup] =
                    new GroupRule(SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockPropertyGroup, false,
                        false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup),
                [SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockReferenceGroup] =
                    new GroupRule(SystemElreViatemSignatureCodeGroup.CommunicationUserDataBlockReferenceGroup, false,
                        false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup),
                [SystemElreViatemSignatureCodeGroup.CommunicationNaturalNumberGroup] =
                    new GroupRule(SystemElreViatemSignatureCodeGroup.CommunicationNaturalNumberGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup),
                [SystemElreViatemSignatureCodeGroup.CyclicUDTStatusInfoInherenceGroup] =
                    new GroupRule(SystemElreViatemSignatureCodeGroup.CyclicUDTStatusInfoInherenceGroup, false, false,
                        SystemElreViatemSignatureCodeGroup.CrossReferenceGroup)
            }, 0);

        /// <summary>
        /// The caller tests a block against each key and uses the value whose key returns true. For
        /// example, for a block where IsFob is true, the first predicate accepts it and the caller
        /// receives GroupRulesForFob with its 24 entries. A block that matches none of the three
        /// predicates gets nothing from this plugin. In SystemBlockGroupRulesRepository that ends
        /// in NotImplementedException unless a pair from another plugin accepts the block.
        /// </summary>
        public IDictionary<Func<IInstructionBlock, bool>, IGroupRules> GetGroupRules()
        {
            // Hands out the field itself rather than a copy, so each call on one instance returns
            // the same dictionary object. Any pair a caller adds or removes changes what later
            // calls on that instance return. The IGroupRules values inside are the static tables,
            // shared by every instance.
            return m_GroupRulesMappings;
        }
    }
}
