using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities
{
    /// <summary>
    /// The functional element of an OPC UA consumer.
    /// </summary>
    internal interface IOpcUaConsumerFunctionalElement : IFunctionalElement, IExtensionBasedFunctionalElement
    {
    }
}
