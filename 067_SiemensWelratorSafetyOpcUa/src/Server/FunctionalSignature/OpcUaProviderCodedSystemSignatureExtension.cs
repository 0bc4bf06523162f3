/*
 * Supplies four plugins for coded system signatures of OPC UA providers: block filter, group
 * rules, system concept data blocks and supported macro types. Each plugin is created on its first
 * request and reused for the life of this extension. None of them takes constructor arguments, so
 * the extension needs no setup.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderCodedSystemSignatureExtension : ICodedSystemSignatureExtension
    {
        /// <summary>
        /// These four fields stay null until their getters run; each getter fills only its own
        /// field.
        /// </summary>
        private ISystemSignatureBlockFilterPlugin m_SignatureBlockFilterPlugin;
        private ISystemConceptDataBlocksProviderPlugin m_SystemConceptDataBlocksProviderPlugin;
        private IGroupRulesProviderPlugin m_GroupRulesProviderPlugin;
        private ISystemSignatureSupportedMacroTypeProviderPlugin m_SignatureSupportedMacroTypeProviderPlugin;
        public ISystemSignatureBlockFilterPlugin GetBlockFilterPlugin()
        {
            // Checks the field and fills it on first use, so repeated calls on one extension
            // return the same filter plugin; the three getters below follow the same pattern.
            return m_SignatureBlockFilterPlugin ?? (m_SignatureBlockFilterPlugin = new OpcUaProviderCodedSystemSignatureBlockFilterPlugin());
        }

        public IGroupRulesProviderPlugin GetGroupRulesProviderPlugin()
        {
            return m_GroupRulesProviderPlugin ?? (m_GroupRulesProviderPlugin = new OpcUaProviderGroupRulesProviderPlugin());
        }

        public ISystemConceptDataBlocksProviderPlugin GetSystemConceptDataBlocksProviderPlugin()
        {
            return m_SystemConceptDataBlocksProviderPlugin ?? (m_SystemConceptDataBlocksProviderPlugin = new OpcUaProviderCodedSystemConceptDataBlocksProviderPlugin());
        }

        public ISystemSignatureSupportedMacroTypeProviderPlugin GetSystemSignatureSupportedMacroTypeProviderPlugin()
        {
            return m_SignatureSupportedMacroTypeProviderPlugin ?? (m_SignatureSupportedMacroTypeProviderPlugin = new OpcUaProviderSupportedMacroTypeProviderPlugin());
        }
    }
}
