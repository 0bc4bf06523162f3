/*
 * Default extension for the plain side. Three getters lazily create and cache their default plugin
 * implementations. The remaining members do nothing. TryGetPlainTreeBasedFeatureFilterForOpcUa
 * declines every tree it is given, and OnStartTreeCreation ignores its context, so this extension
 * adds no filtering and keeps no state.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal class DefaultPlainSystemSignatureExtension : IPlainSystemSignatureExtension
  {
    /// <summary>
    /// Null until the matching getter first runs, then reused for the life of this object.
    /// </summary>
    private ISystemSignatureIdentifierAccessorPlugin m_SystemSignatureIdentifierAccessorPlugin;

    private IParameterResolverMappingsPlugin m_ParameterResolverMappingsPlugin;

    private ISystemCodeStructureExpectationGeneratorPlugin m_SystemCodeStructureExpectationGeneratorPlugin;


    public IEnumerable<ISourceAnalyzerNotificator> SourceAnalyzerNotificators
    {
      get { return Enumerable.Empty<ISourceAnalyzerNotificator>(); }
    }

    public ISystemSignatureIdentifierAccessorPlugin GetSystemSignatureIdentifierAccessorPlugin()
    {
      return this.m_SystemSignatureIdentifierAccessorPlugin
             ?? (this.m_SystemSignatureIdentifierAccessorPlugin = new DefaultSystemSignatureIdentifierAccessorPlugin());
    }

    public IParameterResolverMappingsPlugin GetParameterResolverMappingsPlugin()
    {
      return this.m_ParameterResolverMappingsPlugin
             ?? (this.m_ParameterResolverMappingsPlugin = new DefaultParameterResolverMappingsPlugin());
    }

    public ISystemCodeStructureExpectationGeneratorPlugin GetCodeStructureExpectationGeneratorPlugin()
    {
      return this.m_SystemCodeStructureExpectationGeneratorPlugin
             ?? (this.m_SystemCodeStructureExpectationGeneratorPlugin = new DefaultSystemCodeStructureExpectationGeneratorPlugin());
    }

    /// <summary>
    /// An out value must be set before returning, and here it is null. Returning false for every
    /// plainTree tells the caller that no feature filter applies.
    /// </summary>
    public bool TryGetPlainTreeBasedFeatureFilterForOpcUa(IPlainTree plainTree, out ICodeExpectationFeatureFilter codeExpectationFeatureFilter)
    {
      codeExpectationFeatureFilter = null;
      return false;
    }

    /// <summary>
    /// Has no effect, because the context is neither stored nor read.
    /// </summary>
    public void OnStartTreeCreation(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
    {
    }
  }
}
