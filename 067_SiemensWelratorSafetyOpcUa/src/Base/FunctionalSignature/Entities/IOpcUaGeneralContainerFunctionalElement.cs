using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities
{
    /// <summary>
    /// An OPC UA container of the functional signature (the consumers' or the providers'), held by the OPC UA root container.
    /// </summary>
    internal interface IOpcUaGeneralContainerFunctionalElement : IContainerFunctionalElement, IExtensionBasedFunctionalElement
    {
    }
}
