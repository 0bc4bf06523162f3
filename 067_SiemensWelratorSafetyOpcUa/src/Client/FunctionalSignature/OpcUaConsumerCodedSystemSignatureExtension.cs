/*
 * Supplies four plugins for coded system signatures: block filtering, group rules, system concept
 * data blocks and supported macro types. Each getter creates its plugin on first call and returns
 * that same instance afterwards, so everyone using one extension object shares the same plugins.
 * The plugins take no arguments, so the getters can be called in any order.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal class OpcUaConsumerCodedSystemSignatureExtension : ICodedSystemSignatureExtension
    {
        /// <summary>
        /// All four fields start null and are set only inside their own getters.
        /// </summary>
        private ISystemSignatureBlockFilterPlugin m_SignatureBlockFilterPlugin;
        private ISystemConceptDataBlocksProviderPlugin m_SystemConceptDataBlocksProviderPlugin;
        private IGroupRulesProviderPlugin m_GroupRulesProviderPlugin;
        private ISystemSignatureSupportedMacroTypeProviderPlugin m_SupportedMacroTypeProviderPlugin;

        public ISystemSignatureBlockFilterPlugin GetBlockFilterPlugin()
        {
            // The ?? with an assignment stores the new plugin the first time and skips creation on
            // every later call.
            return m_SignatureBlockFilterPlugin
                ?? (m_SignatureBlockFilterPlugin =
                    new OpcUaConsumerCodedSystemSignatureBlockFilterPlugin());
        }
        public IGroupRulesProviderPlugin GetGroupRulesProviderPlugin()
        {
            return m_GroupRulesProviderPlugin
                ?? (m_GroupRulesProviderPlugin =
                    new OpcUaConsumerGroupRulesProviderPlugin());
        }
        public ISystemConceptDataBlocksProviderPlugin GetSystemConceptDataBlocksProviderPlugin()
        {
            return m_SystemConceptDataBlocksProviderPlugin
                ?? (m_SystemConceptDataBlocksProviderPlugin =
                    new OpcUaConsumerCodedSystemConceptDataBlocksProviderPlugin());
        }
        public ISystemSignatureSupportedMacroTypeProviderPlugin GetSystemSignatureSupportedMacroTypeProviderPlugin()
        {
            return m_SupportedMacroTypeProviderPlugin
                ?? (m_SupportedMacroTypeProviderPlugin =
                    new OpcUaConsumerSupportedMacroTypeProviderPlugin());
        }
    }
}
