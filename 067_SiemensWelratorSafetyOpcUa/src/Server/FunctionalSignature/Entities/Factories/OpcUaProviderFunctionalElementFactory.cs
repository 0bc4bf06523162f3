/*
 * Builds the three levels of OPC UA functional elements: a root container for a runtime group, a
 * provider container under that root, and one element per provider under the provider container.
 * Each method lets the business-logic factory construct the object. It then casts the object to
 * IFunctionalElement to call Initialize with the element type, that type's signature mask from
 * ValidSignatures, and a name, and casts it back to its specific interface. If the created object
 * does not implement both interfaces, the cast throws InvalidCastException.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities.Factories
{
    internal class OpcUaProviderFunctionalElementFactory : IOpcUaProviderFunctionalElementFactory
    {
        /// <summary>
        /// Does the actual construction of all three element kinds. It is set once in the
        /// constructor.
        /// </summary>
        private IOpcUaProviderFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        /// <summary>
        /// Source of the signature masks, looked up by functional element type.
        /// </summary>
        private ValidSignatures m_ValidSignatures;

        public OpcUaProviderFunctionalElementFactory(IOpcUaProviderFunctionalSignatureBlFactory functionalSignatureBlFactory)
        {
            // A null factory is rejected at construction, so the Create calls below never meet a
            // null factory.
            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory ?? throw new ArgumentNullException("functionalSignatureBlFactory");
            // Each element factory has its own ValidSignatures instance, shared by all three
            // methods.
            m_ValidSignatures = new ValidSignatures();
        }

        #region IOpcUaProviderFunctionalElementFactory
        /// <summary>
        /// Creates and initialises the root container for one runtime group, named
        /// "OpcUaRootContainer".
        /// </summary>
        public IOpcUaRootContainerFunctionalElement GetFOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree)
        {
            var containerFunctionalElement =
                (IFunctionalElement)m_FunctionalSignatureBlFactory.CreateFOpcUaRootContainerFunctionalElement(runtimegroupFeTree);

            // create signature for the container
            containerFunctionalElement.Initialize(FunctionalElementType.OpcUaRootContainer,
                                                  m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.OpcUaRootContainer),
                                                  "OpcUaRootContainer");

            // The business-logic factory's object must also implement
            // IOpcUaRootContainerFunctionalElement, or this cast throws.
            return (IOpcUaRootContainerFunctionalElement)containerFunctionalElement;
        }

        /// <summary>
        /// Creates the provider container under the given root container, with the fixed name
        /// "OpcUaProviders".
        /// </summary>
        public IOpcUaProviderContainerFunctionalElement GetFOpcUaProviderContainerFunctionalElement(
            IOpcUaRootContainerFunctionalElement rootContainerFunctionalElement)
        {
            var containerFunctionalElement =
                (IFunctionalElement)m_FunctionalSignatureBlFactory.CreateFOpcUaProviderContainerFunctionalElement(
                    rootContainerFunctionalElement);

            // create signature for the container
            containerFunctionalElement.Initialize(FunctionalElementType.OpcUaProviderContainer,
                                                  m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.OpcUaProviderContainer),
                                                  "OpcUaProviders");

            return (IOpcUaProviderContainerFunctionalElement)containerFunctionalElement;
        }

        /// <summary>
        /// Creates the element for one provider in a runtime group and places it under the given
        /// provider container.
        /// </summary>
        public IOpcUaProviderFunctionalElement GetFOpcUaProviderFunctionalElement(
            IOpcUaProviderContainerFunctionalElement parentElement,
            IFOpcUaProvider opcUaProvider,
            IFRuntimegroup runtimegroup)
        {
            var wcFunctionalElement =
                (IFunctionalElement)m_FunctionalSignatureBlFactory.CreateFOpcUaProviderFunctionalElement(
                    parentElement,
                    opcUaProvider,
                    runtimegroup);
            // The containers use fixed names, but each provider element takes the provider's own
            // Name, so two providers with the same name get the same element name.
            wcFunctionalElement.Initialize(FunctionalElementType.OpcUaProvider,
                                           m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.OpcUaProvider),
                                           opcUaProvider.Name);

            return (IOpcUaProviderFunctionalElement)wcFunctionalElement;
        }
        #endregion
    }
}
