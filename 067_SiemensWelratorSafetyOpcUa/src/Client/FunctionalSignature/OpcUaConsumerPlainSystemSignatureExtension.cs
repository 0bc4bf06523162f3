namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using System;

    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
    using global::Siemens.Welrator.Safety.Interface.TreeBuilder;

    /// <summary>
    ///     This classe represents the extension  for the ua consumed interface into the system signature.
    /// </summary>
    internal class OpcUaConsumerPlainSystemSignatureExtension : IPlainSystemSignatureExtension
    {
        /// <summary>
        ///     The plain system signature factory for safety stuff which needs the new opcua extension data.
        /// </summary>
        private readonly IOpcUaConsumerPlainSystemSignatureFactory m_OpcUaPlainSystemSignatureFactory;

        /// <summary>
        ///     The system signature identifier accessors plugin  for safety stuff which needs the new opcua extension data.
        /// </summary>
        private ISystemSignatureIdentifierAccessorPlugin m_SystemSignatureIdentifierAccessorPlugin;

        /// <summary>
        ///     The parameter resolvermapping plugin for safety stuff which needs the new opcua extension data.
        /// </summary>
        /// <remarks> Will fill the XML templates with variables. </remarks>
        private IParameterResolverMappingsPlugin m_ParameterResolverMappingsPlugin;

        /// <summary>
        ///     The system code structure generator plugin for safety stuff which needs the new opcua extension data.
        /// </summary>
        private ISystemCodeStructureExpectationGeneratorPlugin m_SystemCodeStructureExpectationGeneratorPlugin;

        /// <summary>
        ///     Initializes a new instance of the <see cref="OpcUaConsumerPlainSystemSignatureExtension" /> class.
        /// </summary>
        /// <param name="opcUaFunctionalSignaturePlainFactory">The ua functional signature plain factory.</param>
        public OpcUaConsumerPlainSystemSignatureExtension(IOpcUaConsumerPlainSystemSignatureFactory opcUaFunctionalSignaturePlainFactory)
        {
            // The factory is required because every generator and the per-run reset go through it,
            // so a missing factory fails here at construction rather than later during tree
            // creation.
            m_OpcUaPlainSystemSignatureFactory = opcUaFunctionalSignaturePlainFactory ?? throw new ArgumentNullException(nameof(opcUaFunctionalSignaturePlainFactory));
        }

        /// <summary>
        ///     Gets the system signature identifier accessor plugin.
        /// </summary>
        public ISystemSignatureIdentifierAccessorPlugin GetSystemSignatureIdentifierAccessorPlugin()
        {
            // The accessor plugin is created on first request and the same instance is returned on
            // every later call of this extension.
            return m_SystemSignatureIdentifierAccessorPlugin ?? (m_SystemSignatureIdentifierAccessorPlugin = new OpcUaConsumerIdentifierAccessorPlugin());
        }

        /// <summary>
        ///     Gets the parameter mapping plugin.
        /// </summary>
        public IParameterResolverMappingsPlugin GetParameterResolverMappingsPlugin()
        {
            // The mapping plugin is created lazily and kept, so repeated calls hand out one shared
            // resolver source.
            return m_ParameterResolverMappingsPlugin ?? (m_ParameterResolverMappingsPlugin = new OpcUaConsumerParameterResolverMappingsPlugin());
        }

        /// <summary>
        ///     Gets the code structure expectation generator plugin.
        /// </summary>
        public ISystemCodeStructureExpectationGeneratorPlugin GetCodeStructureExpectationGeneratorPlugin()
        {
            // The generator plugin gets the same factory as this extension, so the reset in
            // OnStartTreeCreation reaches the determiner the generators use.
            return m_SystemCodeStructureExpectationGeneratorPlugin ?? (m_SystemCodeStructureExpectationGeneratorPlugin = new OpcUaConsumerSystemCodeStructureExpectationGeneratorPlugin(m_OpcUaPlainSystemSignatureFactory));
        }

        /// <summary>
        ///     Tries the get plain tree based feature filter.
        /// </summary>
        /// <param name="plainTree">The plain tree.</param>
        /// <param name="codeExpectationFeatureFilter">The code expectation feature filter.</param>
        /// <returns> true if ok, else false</returns>
        public bool TryGetPlainTreeBasedFeatureFilterForOpcUa(IPlainTree plainTree, out global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ICodeExpectationFeatureFilter codeExpectationFeatureFilter)
        {
            // No feature filter is offered for this interface; callers always receive null
            // together with false.
            codeExpectationFeatureFilter = null;
            return false;
        }

        /// <summary>
        ///     Called when the tree creation starts.
        /// </summary>
        /// <param name="functionalSignatureExtensionContext">The functional signature extension context.</param>
        public void OnStartTreeCreation(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            // Clears the record of handled covers at the start of each tree creation, so covers
            // skipped in one calculation run are generated again in the next run.
            m_OpcUaPlainSystemSignatureFactory.ResetCalculationRoundtripRelevantInstances();
        }
    }
}
