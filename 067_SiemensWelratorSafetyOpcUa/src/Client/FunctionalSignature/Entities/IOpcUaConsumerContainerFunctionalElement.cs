using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities
{
    /// <summary>
    /// The container of the OPC UA consumers' functional elements.
    /// </summary>
    internal interface IOpcUaConsumerContainerFunctionalElement : Base.FunctionalSignature.Entities.IOpcUaGeneralContainerFunctionalElement
    {
    }
}
