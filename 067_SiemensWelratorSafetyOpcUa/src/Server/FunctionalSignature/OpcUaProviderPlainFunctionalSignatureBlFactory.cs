/*
 * Plain variant of the OPC UA provider element factory: each provider element reads its data
 * through a new accessor built from the provider object alone, without a coded tree or resolver.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderPlainFunctionalSignatureBlFactory : BaseOpcUaProviderFunctionalSignatureBlFactory
    {
        public OpcUaProviderPlainFunctionalSignatureBlFactory(IFSignatureFactory signatureFactory) : base(signatureFactory) { }

        protected override IOpcUaProviderDataAccessor GetOpcUaProviderDataAccessor(IFOpcUaProvider fOpcUaProvider)
        {
            return new OpcUaProviderPlainDataAccessor(fOpcUaProvider);
        }
    }
}
