/*
 * Adds coded functional-signature behaviour for OPC UA providers. Its only contribution is one
 * source analyzer notificator, built from the OPC UA signature factory passed in at construction.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderCodedFunctionalSignatureExtension : ICodedFunctionalSignatureExtension
    {
        private readonly IOpcUaProviderFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;

        public OpcUaProviderCodedFunctionalSignatureExtension(IOpcUaProviderFunctionalSignatureFactory opcUaFunctionalSignatureFactory)
        {
            m_OpcUaFunctionalSignatureFactory = opcUaFunctionalSignatureFactory;
        }

        public IEnumerable<ISourceAnalyzerNotificator> SourceAnalyzerNotificators
        {
            // Because this getter is an iterator, each enumeration runs it again and yields a new
            // notificator.
            get { yield return new OpcUaProviderCodedSourceAnalyzerNotificator(m_OpcUaFunctionalSignatureFactory); }
        }
    }
}
