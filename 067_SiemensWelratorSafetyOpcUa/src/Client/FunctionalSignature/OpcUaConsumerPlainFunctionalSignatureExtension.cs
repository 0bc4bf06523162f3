/*
 * Connects the OPC UA consumer to the plain functional signature pipeline. It yields a source
 * analyzer notificator built from the factory passed to the constructor, and it returns
 * dependency-resolver and signature-part-creation mapping plugins built from the extension context
 * given to each call. Only the notificator uses the factory, and the two plugins depend only on
 * the context.
 */
using Siemens.Welrator.Safety.Core.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation;
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
   internal class OpcUaConsumerPlainFunctionalSignatureExtension : IPlainFunctionalSignatureExtension
   {
      public OpcUaConsumerPlainFunctionalSignatureExtension( IOpcUaConsumerFunctionalSignatureFactory opcUaFunctionalSignatureFactory )
      {
         m_OpcUaFunctionalSignatureFactory = opcUaFunctionalSignatureFactory;
      }

      public IEnumerable<ISourceAnalyzerNotificator> SourceAnalyzerNotificators
      {
         get
         {
            // Every enumeration creates a new notificator, and the sequence always holds exactly
            // one element.
            yield return new OpcUaConsumerPlainSourceAnalyzerNotificator( m_OpcUaFunctionalSignatureFactory );
         }
      }

      public IDependencyResolverMappingPlugin GetDependencyResolverMappingsPlugin( IFunctionalSignatureExtensionContext functionalSignatureExtensionContext )
      {
         // Each call creates a new plugin for the given context, and nothing is cached between
         // calls.
         return new OpcUaConsumerDependencyResolverMappingPlugin( functionalSignatureExtensionContext );
      }

      public IFSignaturePartCreationMappingsPlugin GetFSignaturePartCreationMappingsPlugin( IFunctionalSignatureExtensionContext functionalSignatureExtensionContext )
      {
         return new OpcUaConsumerFSignaturePartCreationMappingsPlugin( functionalSignatureExtensionContext );
      }


      private readonly IOpcUaConsumerFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;
   }
}
