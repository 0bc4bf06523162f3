using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  /// <summary>
  /// Both plugin getters may return null, so callers must check the result.
  /// </summary>
  internal interface IPlainFunctionalSignatureExtension
  {
    /// <summary>
    /// Returns a optional source analyzer notification or null if no notificator available
    /// </summary>
    IEnumerable<ISourceAnalyzerNotificator> SourceAnalyzerNotificators { get; }

    /// <summary>
    /// Create a FSignaturePartCreationMappingsPlugin or null if the extension does not have an optional FSignaturePartCreationMappingsPlugin
    /// </summary>
    IFSignaturePartCreationMappingsPlugin GetFSignaturePartCreationMappingsPlugin(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext);

    /// <summary>
    /// Create a DependencyResolverMappingsPlugin or null if the extension does not have an optional DependencyResolverMappingsPlugin
    /// </summary>
    IDependencyResolverMappingPlugin GetDependencyResolverMappingsPlugin(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext);
  }

}
