/*
 * Plugs the OPC UA server into the safety core. It registers the functional-signature factory,
 * supplies one used-objects collector for the given trees and offers a functional-signature plugin
 * built from that factory.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Server.Acp;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    internal class ServerCoreExtension : AbstractDlc, ISafetyCoreExtension
    {
        #region methods
        private ServerCoreExtension() { }
        #endregion

        #region MLFB Configurator
        /// <summary>
        /// Stays null until FunctionalSignatureExtensionPlugin is first read.
        /// </summary>
        private IFunctionalSignatureExtensionPlugin m_FunctionalSignatureConfigurationPlugin = null;
        #endregion

        protected override void OnPostAttach()
        {
            Register<IOpcUaProviderFunctionalSignatureFactory, OpcUaProviderFunctionalSignatureFactory>();
        }

        public IEnumerable<IUsedObjectsCollector> GetCollectorsForObjectsUsedInFProgram(IEnumerable<IPlainTree> fMakeTrees)
        {
            // Deferred: the collector is created only when the result is enumerated, and again on
            // each enumeration.
            yield return new ProviderUsedObjectsCollector(fMakeTrees);
        }

        #region MLFB Configurator
        /// <summary>
        /// Always true, so callers can rely on FunctionalSignatureExtensionPlugin being available.
        /// </summary>
        public bool HasFunctionalSignatureExtensionPlugin => true;

        /// <summary>
        /// The first read creates the plugin from the factory registered in OnPostAttach. Later
        /// reads return the cached instance.
        /// </summary>
        public IFunctionalSignatureExtensionPlugin FunctionalSignatureExtensionPlugin => m_FunctionalSignatureConfigurationPlugin = m_FunctionalSignatureConfigurationPlugin 
            ?? new OpcUaProviderFunctionalSignatureExtensionPlugin(Resolve<IOpcUaProviderFunctionalSignatureFactory>());
        #endregion
    }
}
