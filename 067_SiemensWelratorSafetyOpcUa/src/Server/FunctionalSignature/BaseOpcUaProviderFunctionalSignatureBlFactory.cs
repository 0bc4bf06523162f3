/*
 * Builds the element hierarchy used for OPC UA provider signatures. It creates a root container,
 * provider containers under that root, and provider elements under those containers, and each of
 * them gets the shared signature factory. Subclasses decide only one thing: how a provider's data
 * is read, through GetOpcUaProviderDataAccessor, which is called once for each provider element.
 * The element factory is created on first request, receives this instance, and is then cached.
 * GetTreeCreator wraps that same cached factory in a new tree creator on each call.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal abstract class BaseOpcUaProviderFunctionalSignatureBlFactory : IOpcUaProviderFunctionalSignatureBlFactory
    {
        /// <summary>
        /// Not readonly because it stays null until the first GetFunctionalElementFactory call
        /// fills it; after that every caller gets the same instance.
        /// </summary>
        private IOpcUaProviderFunctionalElementFactory m_FunctionalElementFactory;
        private readonly IFSignatureFactory m_SignatureFactory;

        /// <summary>
        /// Hook for subclasses: returns the object that reads a given provider's data for its
        /// functional element.
        /// </summary>
        protected abstract IOpcUaProviderDataAccessor GetOpcUaProviderDataAccessor(IFOpcUaProvider fOpcUaProvider);

        public BaseOpcUaProviderFunctionalSignatureBlFactory(IFSignatureFactory signatureFactory)
        {

            // A null signature factory is rejected here, so every element created below can rely
            // on having one.
            m_SignatureFactory = signatureFactory ?? throw new System.ArgumentNullException(nameof(signatureFactory));
        }

        public IOpcUaProviderFunctionalElementFactory GetFunctionalElementFactory()
        {
            // The first call creates the factory and stores it, and later calls return the stored
            // one, so all trees built through this instance share one element factory.
            return m_FunctionalElementFactory ?? (m_FunctionalElementFactory = new OpcUaProviderFunctionalElementFactory(this));
        }

        public IOpcUaProviderTreeCreator GetTreeCreator()
        {
            // A new tree creator is built each time, but each one sits on the cached element
            // factory.
            return new OpcUaProviderTreeCreator(GetFunctionalElementFactory());
        }

        public IOpcUaRootContainerFunctionalElement CreateFOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree)
        {
            // Each root gets its own new, empty ordered dictionary to hold its child containers,
            // so roots never share children.
            return new OpcUaRootContainerFunctionalElement(
                runtimegroupFeTree,
                m_SignatureFactory,
                new OrderedKeyDictionary<object, IOpcUaGeneralContainerFunctionalElement>());
        }

        public IOpcUaProviderContainerFunctionalElement CreateFOpcUaProviderContainerFunctionalElement(IOpcUaRootContainerFunctionalElement generalContainerFunctionalElement)
        {
            // As with the root, each provider container starts with a fresh, empty ordered
            // dictionary for its provider elements.
            return new OpcUaProviderContainerFunctionalElement(
                generalContainerFunctionalElement,
                m_SignatureFactory,
                new OrderedKeyDictionary<object, IOpcUaProviderFunctionalElement>());
        }

        public IOpcUaProviderFunctionalElement CreateFOpcUaProviderFunctionalElement(
            IOpcUaProviderContainerFunctionalElement parentElement,
            IFOpcUaProvider opcUaProvider,
            IFRuntimegroup runtimegroup)
        {
            // The data accessor comes from the subclass hook for this provider, so the plain and
            // coded variants differ only at this point.
            return new OpcUaProviderFunctionalElement(parentElement, m_SignatureFactory, GetOpcUaProviderDataAccessor(opcUaProvider));
        }
    }
}
