/*
 * Supplies the default plugins for the coded side of system signature processing. Each getter
 * creates its plugin on the first call and stores it in a field. Every later call on the same
 * object returns that stored instance, so all callers of one extension share one plugin of each
 * kind. This extension offers no source analyzer notificators.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "For clarity in file")]
  internal class DefaultCodedSystemSignatureExtension : ICodedSystemSignatureExtension
  {
    /// <summary>
    /// Each cached plugin stays null until its getter first runs, and the getters are the only code
    /// that writes these fields.
    /// </summary>
    private ISystemSignatureBlockFilterPlugin m_SystemSignatureBlockFilterPlugin;

    private ISystemConceptDataBlocksProviderPlugin m_SystemConceptDataBlocksProviderPlugin;

    private IGroupRulesProviderPlugin m_GroupRulesProviderPlugin;

    private ISystemSignatureSupportedMacroTypeProviderPlugin m_SystemSignatureSupportedMacroTypeProviderPlugin;


    /// <summary>
    /// Always empty, so this extension contributes no source analyzer notifications.
    /// </summary>
    public IEnumerable<ISourceAnalyzerNotificator> SourceAnalyzerNotificators
    {
      get { return Enumerable.Empty<ISourceAnalyzerNotificator>(); }
    }

    public ISystemSignatureBlockFilterPlugin GetBlockFilterPlugin()
    {
      // The assignment inside ?? runs only while the field is null. The first call creates the
      // plugin, and each later call returns that same object.
      return this.m_SystemSignatureBlockFilterPlugin
             ?? (this.m_SystemSignatureBlockFilterPlugin = new CodedSystemSignatureBlockFilterPlugin());
    }

    public ISystemConceptDataBlocksProviderPlugin GetSystemConceptDataBlocksProviderPlugin()
    {
      return this.m_SystemConceptDataBlocksProviderPlugin
             ?? (this.m_SystemConceptDataBlocksProviderPlugin = new CodedSystemConceptDataBlocksProviderPlugin());
    }

    public IGroupRulesProviderPlugin GetGroupRulesProviderPlugin()
    {
      return this.m_GroupRulesProviderPlugin
             ?? (this.m_GroupRulesProviderPlugin = new MainGroupRulesProviderPlugin());
    }

    public ISystemSignatureSupportedMacroTypeProviderPlugin GetSystemSignatureSupportedMacroTypeProviderPlugin()
    {
      return this.m_SystemSignatureSupportedMacroTypeProviderPlugin
             ?? (this.m_SystemSignatureSupportedMacroTypeProviderPlugin = new SystemSignatureSupportedMacroTypeProviderPlugin());
    }
  }
}
