using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities
{
    /// <summary>
    /// The functional element of an OPC UA provider.
    /// </summary>
    internal interface IOpcUaProviderFunctionalElement : IFunctionalElement, IExtensionBasedFunctionalElement
    {
    }
}
