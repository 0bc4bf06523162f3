namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.SignatureService.FunctionalSignature;
    using Core.SignatureService.FunctionalSignature.ElementCreation;
    using Core.SignatureService.FunctionalSignature.Entities;
    using Core.SignatureService.FunctionalSignature.Factories;

    /// <summary>
    /// Implements the <see cref="IOpcUaConsumerStructureExpectationGenerator"/> interface. It generates
    /// context structure expectations for all consumer responses.
    /// </summary>
    /// <seealso cref="IOpcUaConsumerStructureExpectationGenerator"/>
    internal class OpcUaConsumerResponseStructureExpectationGenerator : IOpcUaConsumerStructureExpectationGenerator
    {
        /// <summary>
        /// Holds the plain functional signature factory.
        /// </summary>
        /// <seealso cref="IPlainFunctionalSignatureBlFactory"/>
        private readonly IPlainFunctionalSignatureBlFactory m_PlainFunctionalSignatureBlFactory;

        /// <summary>
        /// Holds the OPC UA signature plain factory.
        /// </summary>
        /// <seealso cref="IOpcUaConsumerPlainSystemSignatureFactory"/>
        private readonly IOpcUaConsumerPlainSystemSignatureFactory m_OpcUaFunctionalSignaturePlainFactory;

        /// <summary>
        /// Holds the driver template access.
        /// </summary>
        /// <seealso cref="IDriverTemplateAccess"/>
        private readonly IDriverTemplateAccess m_DriverTemplateAccess;

        /// <summary>
        /// Holds the FOB code template extendable.
        /// </summary>
        /// <seealso cref="ICodeTemplateExtendable"/>
        private readonly ICodeTemplateExtendable m_FobCodeTemplateExtentable;

        /// <summary>
        /// Holds the OPC UA provider cover transform needed determiner.
        /// </summary>
        /// <seealso cref="IFOpcUaConsumerCoverTransformNeededDeterminer"/>
        private readonly IFOpcUaConsumerCoverTransformNeededDeterminer m_OpcUaProviderCoverTransformNeededDeterminer;

        /// <summary>
        /// Holds the OPC UA consumer response cover templates integrator.
        /// </summary>
        /// <seealso cref="IOpcUaConsumerResponseCoverTemplatesIntegrator"/>
        private readonly IOpcUaConsumerResponseCoverTemplatesIntegrator m_OpcUaConsumerResponseCoverTemplatesIntegrator;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConsumerResponseStructureExpectationGenerator"/> class.
        /// </summary>
        /// <param name="plainFunctionalSignatureBlFactory">The plain functional signature business logic factory.</param>
        /// <param name="opcUaFunctionalSignaturePlainFactory">The OPC UA functional signature plain factory.</param>
        /// <param name="driverTemplateAccess">The driver template access.</param>
        /// <param name="fobCodeTemplateExtentable">The FOB code template extentable.</param>
        /// <param name="opcUaConsumerCoverTransformNeededDeterminer">The OPC UA consumer cover transform needed determiner.</param>
        /// <param name="opcUaConsumerResponseCoverTemplatesIntegrator">The OPC UA consumer response cover templates integrator.</param>
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="opcUaFunctionalSignaturePlainFactory"/> is null or
        ///     <paramref name="driverTemplateAccess"/> is null or
        ///     <paramref name="fobCodeTemplateExtentable"/> is null or
        ///     <paramref name="opcUaConsumerCoverTransformNeededDeterminer"/> is null or
        ///     <paramref name="opcUaConsumerResponseCoverTemplatesIntegrator"/> is null.
        /// </exception>
        /// <remarks>`plainFunctionalSignatureBlFactory`parameter can be `null` in unit tests</remarks>
        public OpcUaConsumerResponseStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory,
             IOpcUaConsumerPlainSystemSignatureFactory opcUaFunctionalSignaturePlainFactory, IDriverTemplateAccess driverTemplateAccess,
            ICodeTemplateExtendable fobCodeTemplateExtentable, IFOpcUaConsumerCoverTransformNeededDeterminer opcUaConsumerCoverTransformNeededDeterminer,
            IOpcUaConsumerResponseCoverTemplatesIntegrator opcUaConsumerResponseCoverTemplatesIntegrator)
        {
            // No null check here, unlike the other dependencies, so construction succeeds without
            // a business logic factory; GenerateForOpcUaConsumer and the transform step both call
            // into this factory and need it set.
            m_PlainFunctionalSignatureBlFactory = plainFunctionalSignatureBlFactory;
            // Every other dependency is mandatory and fails fast at construction rather than at
            // first use during generation.
            m_OpcUaFunctionalSignaturePlainFactory = opcUaFunctionalSignaturePlainFactory ?? throw new ArgumentNullException(nameof(opcUaFunctionalSignaturePlainFactory));
            m_DriverTemplateAccess = driverTemplateAccess ?? throw new ArgumentNullException(nameof(driverTemplateAccess));
            m_FobCodeTemplateExtentable = fobCodeTemplateExtentable ?? throw new ArgumentNullException(nameof(fobCodeTemplateExtentable));
            m_OpcUaProviderCoverTransformNeededDeterminer = opcUaConsumerCoverTransformNeededDeterminer ?? throw new ArgumentNullException(nameof(opcUaConsumerCoverTransformNeededDeterminer));
            m_OpcUaConsumerResponseCoverTemplatesIntegrator = opcUaConsumerResponseCoverTemplatesIntegrator ?? throw new ArgumentNullException(nameof(opcUaConsumerResponseCoverTemplatesIntegrator));
        }

        /// <inheritdoc/>
        public void GenerateForOpcUaConsumer(IContainerFunctionalElement parentElement, IFOpcUaConsumer opcUaConsumer, string safetySystemVersion)
        {
            // The cover block is looked up by the notification cover block type, while the
            // templates are integrated below for the response target blocks.
            BlockType blockType = BlockType.OpcUaConsumerNotificationCover;
            TargetBlocks targetBlocks = TargetBlocks.OpcUaConsumerResponse;

            // The accessor is fetched with TargetBlocks.Any, so the lookup is not narrowed to
            // response blocks; the response targeting is applied only when the cover templates are
            // integrated.
            var responseCoverBlockInfoAccessor = m_OpcUaFunctionalSignaturePlainFactory.GetOpcUaConsumerResponseCoverBlockInfoAccessor(
                m_PlainFunctionalSignatureBlFactory, m_DriverTemplateAccess, blockType, TargetBlocks.Any, opcUaConsumer);

            // For OPCUA Consumer for each scg block known for OPCUA, a structure check with the states comes on top.
            m_OpcUaConsumerResponseCoverTemplatesIntegrator.IntegrateUdtMembers(
                responseCoverBlockInfoAccessor.LocalTargetBlock, responseCoverBlockInfoAccessor.LocalCodeContent, responseCoverBlockInfoAccessor);

            // UDT members are integrated first so the cover templates work on code content that
            // already holds the structure check with the states.
            m_OpcUaConsumerResponseCoverTemplatesIntegrator.IntegrateCoverTemplates(
                m_FobCodeTemplateExtentable.LocalCodeContent, targetBlocks, responseCoverBlockInfoAccessor, safetySystemVersion);

            // The request cover accessor is taken from the response accessor's partner, so both
            // covers of one consumer share one context during the transform.
            TransformCoverToFunctionalElements(parentElement, responseCoverBlockInfoAccessor, responseCoverBlockInfoAccessor.PartnerRequestCoverBlockInfoAccessor);
        }

        /// <summary>
        /// Transforms the cover passed into a functional element structure.
        /// </summary>
        /// <param name="parentElement">The parent element</param>
        /// <param name="coverBlockInfoAccessor">The cover block info accessor.</param>
        /// <param name="requestCoverBlockInfoAccessor">The OPC UA consumer request cover block info accessor.</param>
        private void TransformCoverToFunctionalElements(IContainerFunctionalElement parentElement,
            IOpcUaConsumerResponseCoverBlockInfoAccessor coverBlockInfoAccessor, IOpcUaConsumerRequestCoverBlockInfoAccessor requestCoverBlockInfoAccessor)
        {
            // A cover reached again from another consumer path is skipped, so its expectations are
            // added to the parent only once.
            if (m_OpcUaProviderCoverTransformNeededDeterminer.CoverAlreadyHandled(coverBlockInfoAccessor))
            {
                // Returning early also skips CoverFinished, which only an actual transform
                // records.
                return;
            }

            // The response accessor is registered twice, once as the generic IBlockInfoAccessor
            // with the flag set and once under its own interface, so identifier determinations can
            // resolve it by either type.
            var contextElements = new List<IContextElement>
                                  {
                                      ContextElement.CreateContextElement(typeof(IBlockInfoAccessor), coverBlockInfoAccessor, true),
                                      ContextElement.CreateContextElement(typeof(IOpcUaConsumerResponseCoverBlockInfoAccessor), coverBlockInfoAccessor, false),
                                      ContextElement.CreateContextElement(typeof(IOpcUaConsumerRequestCoverBlockInfoAccessor), requestCoverBlockInfoAccessor, false)
                                  };

            // The transform reads the response cover's code content; the request accessor is
            // reachable only through the context elements.
            m_PlainFunctionalSignatureBlFactory.GetExpectationsToFunctionalElementsTransformer().Transform(
                parentElement, coverBlockInfoAccessor.LocalCodeContent, contextElements);

            // Marked finished only after a successful transform; if Transform throws, the cover
            // stays unmarked.
            m_OpcUaProviderCoverTransformNeededDeterminer.CoverFinished(coverBlockInfoAccessor);
        }
    }
}
