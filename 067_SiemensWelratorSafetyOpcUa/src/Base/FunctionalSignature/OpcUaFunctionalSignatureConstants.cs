/*
 * Fixed names for the root, provider and consumer containers in the OPC UA functional signature
 * element tree.
 */
namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature
{
    internal static class OpcUaFunctionalSignatureConstants
    {
        public const string RootContainerName = "OpcUaRootContainer";
        public const string ProviderContainerName = "OpcUaProviders";
        public const string ConsumerContainerName = "OpcUaConsumers";
    }
}
