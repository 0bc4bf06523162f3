/*
 * Plugs the client into the core's functional signature and used-object collection. On attach it
 * binds the consumer functional signature factory. The plugin property builds a plugin from that
 * factory on first read and reuses the same instance afterwards. The used-objects method yields
 * one consumer collector over the given trees. The flag property is a constant true.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileService;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Client.Acp;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile {
    /// <summary>
    /// WELRATOR Safety OPC UA Core DLC.
    /// </summary>
    internal class ClientCoreExtension : AbstractDlc, ISafetyCoreExtension {
        #region life cycle

        private ClientCoreExtension() {
        }
        #endregion life cycle

        #region Overrides of DLC

        /// <inheritdoc />
        protected override void OnPostAttach() {
            // This binding must be in place before FunctionalSignatureExtensionPlugin is first
            // read, because that property resolves it.
            Register<IOpcUaConsumerFunctionalSignatureFactory, OpcUaConsumerFunctionalSignatureFactory>();
        }

        #endregion

        #region Implementation of ISafetyCoreExtension
        /// <inheritdoc />
        public bool HasFunctionalSignatureExtensionPlugin { get { return true; } }

        /// <inheritdoc />
        public IEnumerable<IUsedObjectsCollector> GetCollectorsForObjectsUsedInFProgram(IEnumerable<IPlainTree> fMakeTrees) {
            // Because this is an iterator, the collector is only built when the sequence is
            // enumerated. Each enumeration creates a new collector.
            yield return new ConsumerUsedObjectsCollector(fMakeTrees);
        }
        #endregion

        #region properties

        /// <summary>
        /// The field stays null until the property below is first read. After that it holds the
        /// single plugin instance.
        /// </summary>
        private IFunctionalSignatureExtensionPlugin m_FunctionalSignatureExtensionPlugin;
        /// <inheritdoc />
        public IFunctionalSignatureExtensionPlugin FunctionalSignatureExtensionPlugin { 
            get { 
                // The ?? operator assigns only when the field is null, so the factory is resolved
                // and the plugin built just once.
                return m_FunctionalSignatureExtensionPlugin ?? (m_FunctionalSignatureExtensionPlugin = new OpcUaConsumerFunctionalSignatureExtensionPlugin(Resolve<IOpcUaConsumerFunctionalSignatureFactory>())); 
            } 
        }
        #endregion
    }
}
