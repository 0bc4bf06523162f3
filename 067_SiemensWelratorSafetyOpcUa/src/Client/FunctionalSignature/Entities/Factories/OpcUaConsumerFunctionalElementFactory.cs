/*
 * Builds the root container, consumer container and single consumer elements by asking the
 * injected signature factory for the object and then initializing it with its element type, the
 * signature mask for that type and a name. The root is named "OpcUaRootContainer", the consumer
 * container "OpcUaConsumers", and each consumer element takes its consumer's Name.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.Fom;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using System;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities.Factories
{
    internal class OpcUaConsumerFunctionalElementFactory : IOpcUaConsumerFunctionalElementFactory
    {
        private IOpcUaConsumerFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        /// <summary>
        /// One ValidSignatures instance per factory is queried by element type for every element it
        /// builds.
        /// </summary>
        private ValidSignatures m_ValidSignatures;

        public OpcUaConsumerFunctionalElementFactory(IOpcUaConsumerFunctionalSignatureBlFactory functionalSignatureBlFactory)
        {
            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory ?? throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
            m_ValidSignatures = new ValidSignatures();
        }

        public IOpcUaRootContainerFunctionalElement GetFOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree)
        {
            // Casting to IFunctionalElement reaches Initialize, and casting back gives the root
            // container interface; either cast throws InvalidCastException if the object lacks
            // that interface.
            var element = (IFunctionalElement)m_FunctionalSignatureBlFactory.CreateFOpcUaRootContainerFunctionalElement(runtimegroupFeTree);
            // This name equals the literal key the tree creator uses to store the root container,
            // but the two strings are written separately.
            element.Initialize(FunctionalElementType.OpcUaRootContainer, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.OpcUaRootContainer), "OpcUaRootContainer");
            return (IOpcUaRootContainerFunctionalElement)element;
        }

        public IOpcUaConsumerContainerFunctionalElement GetFOpcUaConsumerContainerFunctionalElement(IOpcUaRootContainerFunctionalElement rootContainerFunctionalElement)
        {
            var element = (IFunctionalElement)m_FunctionalSignatureBlFactory.CreateFOpcUaConsumerContainerFunctionalElement(rootContainerFunctionalElement);
            element.Initialize(FunctionalElementType.OpcUaConsumerContainer, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.OpcUaConsumerContainer), "OpcUaConsumers");
            return (IOpcUaConsumerContainerFunctionalElement)element;
        }

        public IOpcUaConsumerFunctionalElement GetFOpcUaConsumerFunctionalElement(IOpcUaConsumerContainerFunctionalElement parentElement, IFOpcUaConsumer opcUaConsumer, IFRuntimegroup runtimegroup)
        {
            // This creator already returns the consumer interface, so Initialize is called on it
            // without casts.
            IOpcUaConsumerFunctionalElement functionalElement = m_FunctionalSignatureBlFactory.CreateFOpcUaConsumerFunctionalElement(parentElement, opcUaConsumer, runtimegroup);
            // Consumers sharing a Name produce elements with the same name.
            functionalElement.Initialize(FunctionalElementType.OpcUaConsumer, m_ValidSignatures.GetSignatureMaskByType(FunctionalElementType.OpcUaConsumer), opcUaConsumer.Name);
            return functionalElement;
        }
    }
}
