/*
 * Builds the expected structure of a safety module's I/O cover blocks and its FOB block, then
 * turns each cover's expected code into functional elements under a parent element.
 * GenerateForModule fixes the order: a subclass first fills CoverBlockInfoAccessors, then each
 * cover's own code content gets its templates and channels, then the FOB code content gets every
 * cover's templates and the channels, and last each cover not yet handled is transformed. The
 * cover list is the state shared by these steps. The subclass also picks which channels' QConvert
 * data reaches the FOB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal abstract class BaseModuleStructureExpectationGenerator : IModuleStructureExpectationGenerator
    {
        protected IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }
        protected IDriverTemplateAccess DriverTemplateAccess { get; }
        private ICodeTemplateExtendable FobCodeTemplateExtentable { get; }
        private readonly IIoCoverTransformNeededDeterminer m_CoverTransformNeededDeterminer;
        protected readonly IIoCoverTemplatesIntegrator m_IoCoverTemplatesIntegrator;
        private readonly string m_SafetySystemversion;

        /// <summary>
        /// Picks the channels a cover covers by its direction. Single-direction covers take every
        /// channel of the module, while the two bidirectional covers split them by ChannelIsInput.
        /// A direction missing from this map makes the indexer in GetQConvertConverts throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<DirectionType, Func<IDiverseFModule, IEnumerable<IDiverseFChannel>>>
            s_ChannelToCoverFilters =
                new Dictionary<DirectionType, Func<IDiverseFModule, IEnumerable<IDiverseFChannel>>>
                {
                    {DirectionType.SingleDirectionIn, m => m.DiverseFChannels},
                    {DirectionType.SingleDirectionOut, m => m.DiverseFChannels},
                    {DirectionType.BiDirectionIn, m => m.DiverseFChannels.Where(t => t.ChannelIsInput)},
                    {DirectionType.BiDirectionOut, m => m.DiverseFChannels.Where(t => !t.ChannelIsInput)}
                };

        /// <summary>
        /// Filled only by InitializeCodeGenerators; all later steps loop over it in insertion
        /// order.
        /// </summary>
        protected IList<IIoCoverBlockInfoAccessor> CoverBlockInfoAccessors { get; } =
            new List<IIoCoverBlockInfoAccessor>();

        protected BaseModuleStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IDriverTemplateAccess driverTemplateAccess,
            ICodeTemplateExtendable fobCodeTemplateExtentable,
            IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer,
            IIoCoverTemplatesIntegrator ioCoverTemplatesIntegrator,
            string safetySystemversion)
        {
            // Each dependency is required; a null argument throws ArgumentNullException before any
            // work is done.
            FunctionalSignatureBlFactory = functionalSignatureBlFactory ??
                                           throw new ArgumentNullException("functionalSignatureBlFactory");
            DriverTemplateAccess = driverTemplateAccess ?? throw new ArgumentNullException("driverTemplateAccess");
            FobCodeTemplateExtentable = fobCodeTemplateExtentable ??
                                        throw new ArgumentNullException("fobCodeTemplateExtentable");
            m_CoverTransformNeededDeterminer = coverTransformNeededDeterminer ??
                                               throw new ArgumentNullException("coverTransformNeededDeterminer");
            m_IoCoverTemplatesIntegrator = ioCoverTemplatesIntegrator ??
                                           throw new ArgumentNullException("ioCoverTemplatesIntegrator");
            m_SafetySystemversion = safetySystemversion ?? throw new ArgumentNullException("safetySystemversion");
        }

        /// <summary>
        /// The steps must run in this order: the integration loops see an empty list unless
        /// InitializeCodeGenerators has run first, and the transform reads each cover's
        /// LocalCodeContent after both integrations have written to it.
        /// </summary>
        public void GenerateForModule(IContainerFunctionalElement parentElement, IDiverseFModule module)
        {
            InitializeCodeGenerators(module);
            GenerateForCoverBlocks(module);
            GenerateForFob(module);
            TransformCoverToFunctionalElements(parentElement);
        }

        protected abstract void InitializeCodeGenerators(IDiverseFModule module);

        /// <summary>
        /// Writes into the FOB's code content rather than a cover's, once per cover and then once
        /// for the channels.
        /// </summary>
        private void GenerateForFob(IDiverseFModule module)
        {
            foreach (var coverBlockInfoAccessor in CoverBlockInfoAccessors)
            {
                m_IoCoverTemplatesIntegrator.IntegrateCoverTemplates(FobCodeTemplateExtentable.LocalCodeContent,
                    TargetBlocks.FOB,
                    coverBlockInfoAccessor,
                    m_SafetySystemversion);
            }

            // The QConvert list comes from the subclass, so it can restrict the FOB to one
            // direction's channels.
            m_IoCoverTemplatesIntegrator.IntegrateChannels(TargetBlocks.FOB,
                FobCodeTemplateExtentable.LocalCodeContent,
                module.DiverseFChannels,
                GetQConvertConvertsForCoverBlockIntegration(module),
                m_SafetySystemversion);
        }

        /// <summary>
        /// Each cover receives its supplement templates and then the channels of its own direction,
        /// both written into that cover's own code content.
        /// </summary>
        private void GenerateForCoverBlocks(IDiverseFModule module)
        {
            foreach (var coverBlockInfoAccessor in CoverBlockInfoAccessors)
            {
                var currentCoverBlock = coverBlockInfoAccessor;
                m_IoCoverTemplatesIntegrator.IntegrateCoverTemplates(
                    currentCoverBlock.LocalCodeContent,
                    TargetBlocks.CurrentCoverSupplements,
                    currentCoverBlock,
                    m_SafetySystemversion);

                m_IoCoverTemplatesIntegrator.IntegrateChannels(
                    currentCoverBlock.LocalTargetBlock,
                    currentCoverBlock.LocalCodeContent,
                    module.DiverseFChannels,
                    GetQConvertConverts(module,currentCoverBlock.GetDirectionType()),
                    m_SafetySystemversion);
            }
        }

        /// <summary>
        /// Keeps only the channels of the given direction that need a QConvert, and groups them by
        /// their qualifier byte index. It yields one QConvertInfo per distinct byte index, in
        /// ascending order, with a running index. For example, channels with byte indices 2, 0 and
        /// 2 give (0, [one channel], 0) and then (2, [two channels], 1). The method is an iterator,
        /// so the running index restarts at 0 on every enumeration.
        /// </summary>
        protected IEnumerable<QConvertInfo> GetQConvertConverts(IDiverseFModule module, DirectionType directionType)
        {
            var channelFilter = s_ChannelToCoverFilters[directionType].Invoke(module).Where(ChannelNeedsQConvert);

            uint qConvertIndex = 0;
            foreach (var t in channelFilter.OrderBy(t => t.ByteIndexForQualifiersInProfisafeArray)
                .GroupBy(t => t.ByteIndexForQualifiersInProfisafeArray))
            {
                // The group key, the byte index, is passed as the first constructor argument.
                var qConvertCount = t.Key;
                var channelToBudingMapping = t.ToList();
                yield return new QConvertInfo(qConvertCount, channelToBudingMapping, qConvertIndex++, directionType);
            }
        }

        /// <summary>
        /// A QConvert is needed only when the channel's module has qualifiers and supports the
        /// F-CRC seed, and the channel is not Bool.
        /// </summary>
        private bool ChannelNeedsQConvert(IDiverseFChannel t)
        {
            return t.DiverseFModule.HasQualifiers && t.DiverseFModule.FCrcSeedSupported &&
                   t.ProfisafeDataType != ProfisafeDataType.Bool;
        }

        protected abstract IEnumerable<QConvertInfo>
            GetQConvertConvertsForCoverBlockIntegration(IDiverseFModule module);

        /// <summary>
        /// A cover that the determiner reports as already handled is skipped. CoverFinished runs
        /// only after Transform returns, so if Transform throws, the cover stays unmarked.
        /// </summary>
        private void TransformCoverToFunctionalElements(IContainerFunctionalElement parentElement)
        {
            foreach (var coverBlockInfoAccessor in CoverBlockInfoAccessors)
            {
                var currentCoverBlock = coverBlockInfoAccessor;
                if (m_CoverTransformNeededDeterminer.CoverAlreadyHandled(currentCoverBlock))
                {
                    continue;
                }

                // The same cover is registered under both accessor interfaces, with true only for
                // IBlockInfoAccessor, together with the cover's module.
                var contextList = new List<IContextElement>
                {
                    ContextElement.CreateContextElement(typeof(IBlockInfoAccessor), currentCoverBlock, true),
                    ContextElement.CreateContextElement(typeof(IIoCoverBlockInfoAccessor), currentCoverBlock, false),
                    ContextElement.CreateContextElement(typeof(IDiverseFModule), currentCoverBlock.GetModule(), false),
                };
                FunctionalSignatureBlFactory.GetExpectationsToFunctionalElementsTransformer()
                    .Transform(parentElement, coverBlockInfoAccessor.LocalCodeContent, contextList);
                m_CoverTransformNeededDeterminer.CoverFinished(currentCoverBlock);
            }
        }
    }
}
