/*
 * Merges the code templates for an I/O cover, its channels and its qualifier conversions into a
 * target code template. Each public entry point asks the driver template access for template
 * mappings, chosen by block template, direction, target block, a criteria string and the safety
 * system version. It then loads each mapping's source template by name, binds the cover, module,
 * channel or QConvertInfo objects into that template's first group, and integrates the template
 * into the mapped target group. IntegrateChannels handles every QConvert info before any channel,
 * and each channel template also receives the QConvertInfo whose assigned channels contain that
 * channel. The CurrentCoverSupplements target works differently: it appends a source group's
 * children into the matching target group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class IoCoverTemplatesIntegrator : IIoCoverTemplatesIntegrator
    {
        /// <summary>
        /// Stays null until the ChannelBlockResolver property is first read, which creates it from
        /// the factory and keeps it for later use. Read it through that property rather than
        /// directly.
        /// </summary>
        private IChannelBlockResolver m_ChannelBlockResolver;
        private readonly IPlainFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        private IDriverTemplateAccess m_DriverTemplateAccess;

        private IChannelBlockResolver ChannelBlockResolver
        {
            get { return m_ChannelBlockResolver ?? (m_ChannelBlockResolver = m_FunctionalSignatureBlFactory.GetChannelBlockResolver()); }
        }

        #region Private Members
        /// <summary>
        /// Gives a channel its direction type through the first predicate that matches. The four
        /// predicates split on ChannelIsInput and on whether the module has channels of the other
        /// direction, so exactly one matches any channel. For example, an input channel on a module
        /// that also has outputs gives BiDirectionIn.
        /// </summary>
        private static readonly IDictionary<Predicate<IDiverseFChannel>, DirectionType> s_Channel2DirectionType =
                        new Dictionary<Predicate<IDiverseFChannel>, DirectionType>()
                        {
                            { c => c.ChannelIsInput && !c.DiverseFModule.HasOutputChannels, DirectionType.SingleDirectionIn },
                            { c => c.ChannelIsInput && c.DiverseFModule.HasOutputChannels, DirectionType.BiDirectionIn },
                            { c => !c.ChannelIsInput && !c.DiverseFModule.HasInputChannels, DirectionType.SingleDirectionOut },
                            { c => !c.ChannelIsInput && c.DiverseFModule.HasInputChannels, DirectionType.BiDirectionOut },
                        };
        #endregion

        #region TemplateSelectionCriteria definitions
        /// <summary>
        /// The member name, turned into a string with ToString, is the criteria text passed to
        /// GetTemplateMappings for covers. Renaming a member therefore changes which mappings are
        /// found.
        /// </summary>
        private enum TemplateSelectionCriterias
        {
            ExpectsBaseId,
            BaseIdNotExpected,
            XpMode,
            NotXpMode
        }

        /// <summary>
        /// The two predicates are complementary, so First always finds a match. A module with
        /// UseBaseId true yields the criteria "ExpectsBaseId".
        /// </summary>
        private static readonly IDictionary<Predicate<IDiverseFModule>, TemplateSelectionCriterias> s_ModuleExpectsBaseID =
            new Dictionary<Predicate<IDiverseFModule>, TemplateSelectionCriterias>()
            {
                { m => m.UseBaseId, TemplateSelectionCriterias.ExpectsBaseId },
                { m => !m.UseBaseId, TemplateSelectionCriterias.BaseIdNotExpected },
            };

        /// <summary>
        /// Used only for the CurrentCoverSupplements target. FCrcSeedSupported true gives "XpMode"
        /// and false gives "NotXpMode".
        /// </summary>
        private static readonly IDictionary<Predicate<IDiverseFModule>, TemplateSelectionCriterias> s_ModuleSupportsXpMode =
            new Dictionary<Predicate<IDiverseFModule>, TemplateSelectionCriterias>()
            {
                { m => m.FCrcSeedSupported, TemplateSelectionCriterias.XpMode },
                { m => !m.FCrcSeedSupported, TemplateSelectionCriterias.NotXpMode },
            };
        #endregion

        /// <summary>
        /// Both dependencies are required, and a null argument throws ArgumentNullException. The
        /// channel block resolver is not fetched here but on first use.
        /// </summary>
        public IoCoverTemplatesIntegrator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess)
        {
            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory ?? throw new ArgumentNullException("functionalSignatureBlFactory");
            m_DriverTemplateAccess = driverTemplateAccess ?? throw new ArgumentNullException("driverTemplateAccess");
        }

        public void IntegrateCoverTemplates(CodeTemplate targetTemplate, TargetBlocks targetBlock, IIoCoverBlockInfoAccessor cover, string safetySystemVersion)
        {
            // Picks the integration path on each call. The CurrentCoverSupplements target appends
            // supplement children, while every other target binds the cover into each source
            // template and integrates that template.
            IDictionary<bool, Action<CodeTemplate, TemplateMapping, IIoCoverBlockInfoAccessor>> s_CoverTemplateIntegration = new Dictionary<bool, Action<CodeTemplate, TemplateMapping, IIoCoverBlockInfoAccessor>>()
            {
                { false, IntegrateCoverTemplateMapping },
                { true, IntegrateCurrentCoverSupplements },
            };

            // Mappings are selected with the cover's own direction type and the criteria from
            // GetCoverTemplateMappings. They are applied in the order returned.
            foreach (var templateMapping in GetCoverTemplateMappings(cover, targetBlock, cover.GetDirectionType(), safetySystemVersion))
            {
                s_CoverTemplateIntegration[targetBlock == TargetBlocks.CurrentCoverSupplements](targetTemplate, templateMapping, cover);
            }
        }

        public void IntegrateChannels(TargetBlocks targetBlock, CodeTemplate targetTemplate, IEnumerable<IDiverseFChannel> channels,
                                      IEnumerable<QConvertInfo> qualifierConvertInfos, string safetySystemVersion)
        {
            // QConvert templates are integrated before any channel template. A null
            // qualifierConvertInfos is treated as empty here and also in the per-channel lookup.
            IntegrateQConverts(targetBlock, targetTemplate, qualifierConvertInfos);
            foreach (var channel in channels)
            {
                IntegrateChannelTemplates(targetBlock, targetTemplate, channel, qualifierConvertInfos, safetySystemVersion);
            }
        }

        #region Private Methods
        #region Cover
        private void IntegrateCoverTemplateMapping(CodeTemplate targetTemplate, TemplateMapping templateMapping, IIoCoverBlockInfoAccessor cover)
        {
            var blockTemplate = GetBlockTemplate(cover.GetBlockType());
            var sourceCodeTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);
            // Only the first group of the source template receives the bound objects. The cover is
            // bound under both accessor interfaces, and the module bound is the cover's own.
            sourceCodeTemplate.Groups.First().SetElement(typeof(IBlockInfoAccessor), cover, true);
            sourceCodeTemplate.Groups.First().SetElement(typeof(IIoCoverBlockInfoAccessor), cover);
            sourceCodeTemplate.Groups.First().SetElement(typeof(IDiverseFModule), cover.GetModule());

            // Covers integrate with a forward search, unlike channels and QConverts, which pass
            // reverseSearch true.
            IntegrateGenericTemplate(targetTemplate, sourceCodeTemplate, templateMapping.TargetGroup);
        }

        private void IntegrateCurrentCoverSupplements(CodeTemplate targetTemplate, TemplateMapping templateMapping, IIoCoverBlockInfoAccessor cover)
        {
            var blockTemplate = GetBlockTemplate(cover.GetBlockType());
            var sourceCodeTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);
            // No objects are bound on this path. The source's first group is merged into the
            // target, starting the search at the target's first group.
            IntegrateSupplementalTemplate(targetTemplate.Groups.First(), sourceCodeTemplate.Groups.First());
        }

        /// <summary>
        /// Walks down the target from the given group through first children until it finds a group
        /// with the source's name, then appends the source's children after the existing ones. That
        /// group must be reachable this way, and each first child on the path must be a LogicGroup.
        /// For example, target A whose first child is group B takes source B's children at the end
        /// of B.
        /// </summary>
        private void IntegrateSupplementalTemplate(LogicGroup target, LogicGroup source)
        {
            if (target.Name.Equals(source.Name))
            {
                target.Children = target.Children.Concat(source.Children).ToList();
            }
            else
            {
                IntegrateSupplementalTemplate(target.Children.First() as LogicGroup, source);
            }
        }
        #endregion

        #region QConvert
        private void IntegrateQConverts(TargetBlocks targetBlock, CodeTemplate targetTemplate, IEnumerable<QConvertInfo> qualifierConvertInfos)
        {
            foreach (var qualifierConvertInfo in qualifierConvertInfos ?? Enumerable.Empty<QConvertInfo>())
            {
                IntegrateQConvertTemplate(targetBlock, targetTemplate, qualifierConvertInfo);
            }
        }
        #endregion

        #region generic
        // ReSharper disable once InconsistentNaming
        private void IntegrateGenericTemplate(CodeTemplate targetTemplate, CodeTemplate sourceTemplate, TargetGroup targetGroup, bool reverseSearch = false)
        {
            // This is the only point where source templates enter the target, and reverseSearch is
            // passed through unchanged.
            targetTemplate.Integrate(sourceTemplate, targetGroup, reverseSearch);
        }
        #endregion
        #region Channels
        private void IntegrateChannelTemplates(TargetBlocks targetBlock, CodeTemplate targetTemplate, IDiverseFChannel channel,
                                                                IEnumerable<QConvertInfo> qualifierConvertInfos, string safetySystemVersion)
        {
            // Mappings depend on the channel's block template, direction type and block type
            // criteria, so channels of one module can select different templates.
            foreach (var templateMapping in GetChannelCodeTemplateMappings(targetBlock, channel, safetySystemVersion))
            {
                IntegrateChannelTemplateMapping(targetTemplate, templateMapping, channel, qualifierConvertInfos);
            }
        }

        private void IntegrateChannelTemplateMapping(CodeTemplate targetTemplate, TemplateMapping templateMapping, IDiverseFChannel channel, IEnumerable<QConvertInfo> qualifierConvertInfos)
        {
            // The block template is resolved again from the channel's block name, which is the
            // same lookup used to fetch the mappings.
            var blockTemplate = GetChannelBlockTemplate(channel);
            var sourceCodeTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);
            sourceCodeTemplate.Groups.First().SetElement(typeof(IDiverseFChannel), channel);
            sourceCodeTemplate.Groups.First().SetElement(typeof(IDiverseFModule), channel.DiverseFModule);
            // The qualifier byte index is first taken from the channel itself and wrapped in
            // ByteIndexForQualifiersInProfisafeArray.
            sourceCodeTemplate.Groups.First().SetElement(typeof(ByteIndexForQualifiersInProfisafeArray), new ByteIndexForQualifiersInProfisafeArray(channel.ByteIndexForQualifiersInProfisafeArray));

            QConvertInfo applicableQConvertInfo;
            // When a QConvertInfo claims this channel, it is bound as well. Its byte index is set
            // after the channel's, so the QConvert index is the last one set for that type.
            if (TryGetQConvertInfoFor(channel, qualifierConvertInfos, out applicableQConvertInfo))
            {
                sourceCodeTemplate.Groups.First().SetElement(typeof(QConvertInfo), applicableQConvertInfo);
                sourceCodeTemplate.Groups.First().SetElement(typeof(ByteIndexForQualifiersInProfisafeArray), applicableQConvertInfo.ByteIndexInProfisafeArray);
            }

            IntegrateGenericTemplate(targetTemplate, sourceCodeTemplate, templateMapping.TargetGroup, true);
        }

        private bool TryGetQConvertInfoFor(IDiverseFChannel diverseFChannel, IEnumerable<QConvertInfo> qualifierConvertInfos, out QConvertInfo qConvertInfo)
        {
            // Because this uses SingleOrDefault, at most one QConvertInfo may list a given
            // channel. Two matches throw InvalidOperationException, and no match gives null and
            // false.
            qConvertInfo = qualifierConvertInfos?.SingleOrDefault(t => t.AssignedChannels.Contains(diverseFChannel));
            return qConvertInfo != null;
        }

        private void IntegrateQConvertTemplate(TargetBlocks targetBlock, CodeTemplate targetTemplate, QConvertInfo qualifierConvertInfo)
        {
            foreach (var codeTemplateMapping in GetQConvertTemplateMappings(targetBlock, qualifierConvertInfo))
            {
                IntegrateQConvertTemplateMapping(targetTemplate, codeTemplateMapping, qualifierConvertInfo);
            }
        }

        private void IntegrateQConvertTemplateMapping(CodeTemplate targetTemplate, TemplateMapping templateMapping, QConvertInfo qualifierConvertInfo)
        {
            var blockTemplate = GetQConvertBlockTemplate();
            var sourceCodeTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);
            // The QConvertInfo and its own byte index are the only objects bound into a QConvert
            // template.
            sourceCodeTemplate.Groups.First().SetElement(typeof(QConvertInfo), qualifierConvertInfo);
            sourceCodeTemplate.Groups.First().SetElement(typeof(ByteIndexForQualifiersInProfisafeArray), qualifierConvertInfo.ByteIndexInProfisafeArray);

            IntegrateGenericTemplate(targetTemplate, sourceCodeTemplate, templateMapping.TargetGroup, true);
        }
        #region GetTemplateMappings

        private IEnumerable<TemplateMapping> GetChannelCodeTemplateMappings(TargetBlocks targetBlock, IDiverseFChannel channel, string safetySystemVersion)
        {
            var blockTemplate = GetChannelBlockTemplate(channel);
            var directionType = DetermineDirectionType(channel);
            var channelCriteria = DetermineChannelCriteria(channel);

            // The criteria string is the channel block type from the resolver, and the safety
            // system version is passed on unchanged.
            return m_DriverTemplateAccess.GetTemplateMappings(blockTemplate, directionType, targetBlock, channelCriteria, safetySystemVersion);
        }

        private IEnumerable<TemplateMapping> GetQConvertTemplateMappings(TargetBlocks targetBlock, QConvertInfo qualifierConvertInfo)
        {
            var blockTemplate = GetQConvertBlockTemplate();
            var directionType = qualifierConvertInfo.DirectionType;
            var channelCriteria = qualifierConvertInfo.Criteria;

            // Direction and criteria come straight from the QConvertInfo. An empty version string
            // is passed instead of the safety system version.
            return m_DriverTemplateAccess.GetTemplateMappings(blockTemplate, directionType, targetBlock, channelCriteria, string.Empty);
        }
        #endregion
        #endregion
        #region DriverTemplateAccess helper routines
        private BlockTemplate GetChannelBlockTemplate(IDiverseFChannel channel)
        {
            // The resolver maps the channel to a block name, which is then looked up among the
            // channel blocks.
            string blockName = ChannelBlockResolver.GetChannelBlockName(channel);
            return m_DriverTemplateAccess.GetChannelBlockByName(blockName);
        }

        #region DetermineCriteria
        private string DetermineChannelCriteria(IDiverseFChannel channel)
        {
            return ChannelBlockResolver.GetChannelBlockType(channel);
        }

        private DirectionType DetermineDirectionType(IDiverseFChannel channel)
        {
            // First would throw InvalidOperationException only if no predicate matched, and the
            // four complementary predicates rule that out.
            return s_Channel2DirectionType.First(t => t.Key(channel)).Value;
        }
        #endregion

        private BlockTemplate GetQConvertBlockTemplate()
        {
            // Every QConvert uses the one block template of type QConvert, whatever its channel or
            // module.
            return m_DriverTemplateAccess.GetBlockByType(BlockType.QConvert);
        }

        protected BlockTemplate GetBlockTemplate(BlockType type)
        {
            return m_DriverTemplateAccess.GetBlockByType(type);
        }

        protected IEnumerable<TemplateMapping> GetCoverTemplateMappings(IIoCoverBlockInfoAccessor cover, TargetBlocks targetBlock, DirectionType directionType, string safetySystemVersion)
        {
            var blockTemplate = GetBlockTemplate(cover.GetBlockType());

            // The criteria depend on the target: CurrentCoverSupplements selects by
            // FCrcSeedSupported and every other target selects by UseBaseId. For example, a module
            // with UseBaseId false integrated into Cover gives "BaseIdNotExpected".
            string criterias = targetBlock == TargetBlocks.CurrentCoverSupplements ?
                s_ModuleSupportsXpMode.First(t => t.Key(cover.GetModule())).Value.ToString() :
                s_ModuleExpectsBaseID.First(t => t.Key(cover.GetModule())).Value.ToString();

            return m_DriverTemplateAccess.GetTemplateMappings(blockTemplate, directionType, targetBlock, criterias, safetySystemVersion);
        }
        #endregion
        #endregion
    }
}
