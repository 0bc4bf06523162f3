/*
 * Builds a three-level functional element hierarchy for OPC UA consumers. A root container comes
 * from a runtimegroup tree, a consumer container comes from that root, and a consumer element
 * comes from that container plus the consumer and its runtimegroup. Each call needs the element
 * returned by the level above, so callers must go top-down.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities;
using SiemensIFRuntimegroup = Siemens.Welrator.Safety.Interface.FOM.IFRuntimegroup;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities.Factories
{
    internal interface IOpcUaConsumerFunctionalElementFactory
    {
        IOpcUaRootContainerFunctionalElement GetFOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree);

        IOpcUaConsumerContainerFunctionalElement GetFOpcUaConsumerContainerFunctionalElement(
            IOpcUaRootContainerFunctionalElement rootContainerFunctionalElement);

        IOpcUaConsumerFunctionalElement GetFOpcUaConsumerFunctionalElement(
            IOpcUaConsumerContainerFunctionalElement parentElement, IFOpcUaConsumer opcUaConsumer, SiemensIFRuntimegroup runtimegroup);
    }
}
