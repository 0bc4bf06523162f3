/*
 * Builds the expected structure for the request cover of one consumer. A factory first creates the
 * request cover accessor. Its UDT members are integrated into the cover's own code content, and
 * its cover templates go into the local code content of the shared extendable template. The cover
 * is then turned into functional elements under the given parent. The steps must run in that
 * order, because the transform reads the cover's LocalCodeContent after the UDT members have been
 * added to it.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    class OpcUaConsumerRequestStructureExpectationGenerator : IOpcUaConsumerStructureExpectationGenerator
    {
        /// <summary>
        /// Passed into the accessor factory and later asked for the transformer that turns
        /// expectations into functional elements.
        /// </summary>
        private readonly IPlainFunctionalSignatureBlFactory m_PlainFunctionalSignatureBlFactory;
        private readonly IOpcUaConsumerPlainSystemSignatureFactory m_OpcUaFunctionalSignaturePlainFactory;
        private readonly IDriverTemplateAccess m_DriverTemplateAccess;
        /// <summary>
        /// Its LocalCodeContent receives the cover templates in the second generation step, not the
        /// cover's own content.
        /// </summary>
        private readonly ICodeTemplateExtendable m_FobCodeTemplateExtentable;
        /// <summary>
        /// Checked and updated around each transform so that a given cover is turned into
        /// functional elements at most once.
        /// </summary>
        private readonly IFOpcUaConsumerCoverTransformNeededDeterminer m_OpcUaProviderCoverTransformNeededDeterminer;
        private readonly IOpcUaConsumerRequestCoverTemplatesIntegrator m_OpcUaConsumerRequestCoverTemplatesIntegrator;

        public OpcUaConsumerRequestStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory,
            IOpcUaConsumerPlainSystemSignatureFactory opcUaFunctionalSignaturePlainFactory, IDriverTemplateAccess driverTemplateAccess,
            ICodeTemplateExtendable fobCodeTemplateExtentable, IFOpcUaConsumerCoverTransformNeededDeterminer opcUaConsumerCoverTransformNeededDeterminer,
            IOpcUaConsumerRequestCoverTemplatesIntegrator opcUaConsumerRequestCoverTemplatesIntegrator)
        {
            // store the given object
            m_PlainFunctionalSignatureBlFactory = plainFunctionalSignatureBlFactory;
            // A null dependency throws ArgumentNullException with the parameter name at
            // construction time, before any generation runs.
            m_OpcUaFunctionalSignaturePlainFactory = opcUaFunctionalSignaturePlainFactory ?? throw new ArgumentNullException("opcUaFunctionalSignaturePlainFactory");
            m_DriverTemplateAccess = driverTemplateAccess ?? throw new ArgumentNullException("driverTemplateAccess");
            m_FobCodeTemplateExtentable = fobCodeTemplateExtentable ?? throw new ArgumentNullException("fobCodeTemplateExtentable");
            m_OpcUaProviderCoverTransformNeededDeterminer = opcUaConsumerCoverTransformNeededDeterminer
                ?? throw new ArgumentNullException("opcUaConsumerCoverTransformNeededDeterminer");
            m_OpcUaConsumerRequestCoverTemplatesIntegrator = opcUaConsumerRequestCoverTemplatesIntegrator
                ?? throw new ArgumentNullException("opcUaConsumerRequestCoverTemplatesIntegrator");
        } // constructor

        /// <summary>
        /// Runs the three integration steps for one consumer. A repeated call for an already
        /// handled cover still integrates templates again but skips the final transform.
        /// </summary>
        public void GenerateForOpcUaConsumer(IContainerFunctionalElement parentElement, IFOpcUaConsumer opcUaConsumer, string safetySystemVersion)
        {
            // The block type is fixed to the request cover, and the accessor below is created for
            // the Local target block.
            BlockType blockType = BlockType.FB_OPCUA_CONSUMER_REQUEST_COVER;

            // Create the specific block infoaccessor for the request cover
            IOpcUaConsumerRequestCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor
                = m_OpcUaFunctionalSignaturePlainFactory.GetOpcUaConsumerRequestCoverBlockInfoAccessor(m_PlainFunctionalSignatureBlFactory, m_DriverTemplateAccess,
                    blockType, TargetBlocks.Local, opcUaConsumer);

            // First integract the udt members into the udt block
            m_OpcUaConsumerRequestCoverTemplatesIntegrator.IntegrateUdtMembers(baseOpcUaCoverBlockInfoAccessor.LocalTargetBlock,
                baseOpcUaCoverBlockInfoAccessor.LocalCodeContent, baseOpcUaCoverBlockInfoAccessor);

            // Second integrate the generic block into the target block
            m_OpcUaConsumerRequestCoverTemplatesIntegrator.IntegrateCoverTemplates(m_FobCodeTemplateExtentable.LocalCodeContent, TargetBlocks.Cover,
                baseOpcUaCoverBlockInfoAccessor, safetySystemVersion);

            // Third transform the cover and all its child to functional elements
            TransformCoverToFunctionalElements(parentElement, baseOpcUaCoverBlockInfoAccessor,
                baseOpcUaCoverBlockInfoAccessor.PartnerResponseCoverBlockInfoAccessor);
        } // GenerateForOpcUaConsumer

        /// <summary>
        /// Turns the cover's local code content into functional elements, with the request and
        /// response accessors supplied as context for the elements.
        /// </summary>
        private void TransformCoverToFunctionalElements(IContainerFunctionalElement parentElement, IOpcUaConsumerRequestCoverBlockInfoAccessor coverBlockInfoAccessor, IOpcUaConsumerResponseCoverBlockInfoAccessor responseCoverBlockInfoAccessor)
        {
            // Skips covers the determiner already reports as handled, which avoids creating
            // duplicate functional elements under the parent.
            if (!m_OpcUaProviderCoverTransformNeededDeterminer.CoverAlreadyHandled(coverBlockInfoAccessor))
            {
                // The IBlockInfoAccessor entry is the only one created with the true flag. This
                // matches how the cover templates set that element, while the request and response
                // entries use false.
                ICollection<IContextElement> contextElements = new List<IContextElement>()
                {
                    ContextElement.CreateContextElement(typeof(IBlockInfoAccessor), coverBlockInfoAccessor, true),
                    ContextElement.CreateContextElement(typeof(IOpcUaConsumerRequestCoverBlockInfoAccessor), coverBlockInfoAccessor, false),
                    ContextElement.CreateContextElement(typeof(IOpcUaConsumerResponseCoverBlockInfoAccessor), responseCoverBlockInfoAccessor, false)
                };

                m_PlainFunctionalSignatureBlFactory.GetExpectationsToFunctionalElementsTransformer().Transform(parentElement,
                    coverBlockInfoAccessor.LocalCodeContent, contextElements);

                // The cover is marked finished only after Transform returns, so an exception
                // during the transform leaves it unmarked.
                m_OpcUaProviderCoverTransformNeededDeterminer.CoverFinished(coverBlockInfoAccessor);
            }
        } // TransformCoverToFunctionalElements
    }
}
