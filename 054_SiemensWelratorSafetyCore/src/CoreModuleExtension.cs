/*
 * Core safety extension that offers a functional-signature plugin, contributes no used-object
 * collectors and registers no services of its own.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface;

using Siemens.Welrator.Safety.Interface.ServiceContainer;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Linq;

namespace Siemens.Welrator.Safety.Core
{
    internal class CoreModuleExtension : AbstractFactory, ISafetyCoreExtension
    {
        private IFunctionalSignatureExtensionPlugin m_FunctionalSignatureConfigurationPlugin;

        public CoreModuleExtension(IServiceContainer serviceContainer)
            : base(serviceContainer)
        { }

        public bool HasFunctionalSignatureExtensionPlugin { get { return true; } }

        public IFunctionalSignatureExtensionPlugin FunctionalSignatureExtensionPlugin
        {
            get
            {
                // Created on first access and cached in the field, so later calls return the same
                // plugin instance.
                return m_FunctionalSignatureConfigurationPlugin ??
                       (m_FunctionalSignatureConfigurationPlugin = new FunctionalSignatureExtensionPlugin());
            }
        }

        public IEnumerable<IUsedObjectsCollector> GetCollectorsForObjectsUsedInFProgram(IEnumerable<IPlainTree> fMakeTrees)
        {
            // Ignores the given trees and always returns an empty sequence, so callers get no
            // collectors from this extension.
            return Enumerable.Empty<IUsedObjectsCollector>();
        }

        /// <summary>
        /// Registers nothing with the service container.
        /// </summary>
        protected override void RegisterServices()
        {
        }
    }
}
