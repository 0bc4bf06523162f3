/*
 * Supplies the OPC UA provider's plugins to the plain system-signature process. Three plugins are
 * created lazily on first request and then reused for the life of this object. Only the
 * code-structure expectation generator receives the shared factory. OnStartTreeCreation clears
 * that factory's roundtrip-relevant instances when a tree build begins. The feature filter is
 * built anew around whatever plain tree is passed in.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderPlainSystemSignatureExtension : IPlainSystemSignatureExtension
    {
        private readonly IOpcUaProviderPlainSystemSignatureFactory m_OpcUaFunctionalSignaturePlainFactory;
        /// <summary>
        /// Lazily filled caches: each stays null until its getter first runs, then holds that one
        /// instance.
        /// </summary>
        private ISystemSignatureIdentifierAccessorPlugin m_SystemSignatureIdentifierAccessorPlugin;
        private IParameterResolverMappingsPlugin m_ParameterResolverMappingsPlugin;
        private ISystemCodeStructureExpectationGeneratorPlugin m_SystemCodeStructureExpectationGeneratorPlugin;

        public OpcUaProviderPlainSystemSignatureExtension(IOpcUaProviderPlainSystemSignatureFactory opcUaFunctionalSignaturePlainFactory)
        {
            // A null factory fails at construction rather than later in the expectation generator
            // or OnStartTreeCreation.
            m_OpcUaFunctionalSignaturePlainFactory = opcUaFunctionalSignaturePlainFactory ?? throw new ArgumentNullException(nameof(opcUaFunctionalSignaturePlainFactory));
        }

        public ISystemSignatureIdentifierAccessorPlugin GetSystemSignatureIdentifierAccessorPlugin()
        {
            // The ?? assignment builds the plugin on the first call, stores it, and returns that
            // same instance on every later call.
            return m_SystemSignatureIdentifierAccessorPlugin ?? (m_SystemSignatureIdentifierAccessorPlugin = new OpcUaProviderSystemSignatureIdentifierAccessorPlugin());
        }

        public IParameterResolverMappingsPlugin GetParameterResolverMappingsPlugin()
        {
            return m_ParameterResolverMappingsPlugin ?? (m_ParameterResolverMappingsPlugin = new OpcUaProviderParameterResolverMappingsPlugin());
        }


        public ISystemCodeStructureExpectationGeneratorPlugin GetCodeStructureExpectationGeneratorPlugin()
        {
            // Same lazy caching; the cached generator keeps the factory whose state
            // OnStartTreeCreation resets.
            return m_SystemCodeStructureExpectationGeneratorPlugin ?? (m_SystemCodeStructureExpectationGeneratorPlugin =
                       new OpcUaProviderSystemCodeStructureExpectationGeneratorPlugin(
                           m_OpcUaFunctionalSignaturePlainFactory));
        }

        /// <summary>
        /// Always succeeds: it returns true with a new filter over the given tree on each call, so
        /// the false case never occurs here.
        /// </summary>
        public bool TryGetPlainTreeBasedFeatureFilterForOpcUa(IPlainTree plainTree, out ICodeExpectationFeatureFilter codeExpectationFeatureFilter)
        {
            codeExpectationFeatureFilter = new PlainTreeBasedOpcUaFeatureFilterForFob(plainTree);
            return true;
        }

        public void OnStartTreeCreation(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            // Runs at the start of each tree creation; the context argument is not used.
            m_OpcUaFunctionalSignaturePlainFactory.ResetCalculationRoundtripRelevantInstances();
        }
    }
}
