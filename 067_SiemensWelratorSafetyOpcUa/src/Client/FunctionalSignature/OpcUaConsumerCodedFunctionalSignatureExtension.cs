/*
 * Connects the OPC UA consumer to the coded functional signature pipeline by exposing one source
 * analyzer notificator, which is built from the factory passed to the constructor.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation;
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
   internal class OpcUaConsumerCodedFunctionalSignatureExtension : ICodedFunctionalSignatureExtension
   {
      public OpcUaConsumerCodedFunctionalSignatureExtension( IOpcUaConsumerFunctionalSignatureFactory opcUaFunctionalSignatureFactory )
      {
         m_OpcUaFunctionalSignatureFactory = opcUaFunctionalSignatureFactory;
      }


      public IEnumerable<ISourceAnalyzerNotificator> SourceAnalyzerNotificators
      {
         get
         {
            // Because this is an iterator, every enumeration of the property creates a new
            // notificator, so enumerating twice gives two instances that share one factory.
            yield return new OpcUaConsumerCodedSourceAnalyzerNotificator( m_OpcUaFunctionalSignatureFactory );
         }
      }


      private readonly IOpcUaConsumerFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;
   }
}
