using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities
{
    /// <summary>
    /// The container of the OPC UA providers' functional elements.
    /// </summary>
    internal interface IOpcUaProviderContainerFunctionalElement : IOpcUaGeneralContainerFunctionalElement
    {
    }
}
