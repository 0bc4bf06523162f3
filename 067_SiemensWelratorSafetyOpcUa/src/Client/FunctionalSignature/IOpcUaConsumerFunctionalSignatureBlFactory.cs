/*
 * Hands out the functional element factory and the tree creator for OPC UA consumers, and can
 * itself create the root container, consumer container and consumer elements. Its three Create
 * methods take the same parameters as the Get methods of IOpcUaConsumerFunctionalElementFactory.
 * As there, each level needs the element from the level above, so the root is created first.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal interface IOpcUaConsumerFunctionalSignatureBlFactory
    {
        IOpcUaConsumerFunctionalElementFactory GetFunctionalElementFactory();
        IOpcUaConsumerTreeCreator GetTreeCreator();
        /// <summary>
        /// Start of the chain: its result is the input of
        /// CreateFOpcUaConsumerContainerFunctionalElement, whose result in turn feeds
        /// CreateFOpcUaConsumerFunctionalElement.
        /// </summary>
        IOpcUaRootContainerFunctionalElement CreateFOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree);

        IOpcUaConsumerContainerFunctionalElement CreateFOpcUaConsumerContainerFunctionalElement(
            IOpcUaRootContainerFunctionalElement rootContainerFunctionalElement);

        IOpcUaConsumerFunctionalElement CreateFOpcUaConsumerFunctionalElement(
            IOpcUaConsumerContainerFunctionalElement parentElement, IFOpcUaConsumer opcUaConsumer,
            Interface.FOM.IFRuntimegroup runtimegroup);
    }
}
