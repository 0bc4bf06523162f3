/*
 * Puts a language check in front of the online block rules: for the two listed classic languages
 * it answers DoNotOpen with a language-specific message id. Other languages go straight to
 * OnlineBlockOpenModeProvider, which performs the CanOpen check and the read-only downgrade.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Utilities.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
  /// <summary>
  /// Classic online code blocks in BRIVOBEX or GRAPH cannot be opened; other languages follow the online
  /// block rules.
  /// </summary>
  internal sealed class OnlineClassicCodeBlockOpenModeProvider : OnlineBlockOpenModeProvider<OnlineClassicCodeBlock>
  {
    public OnlineClassicCodeBlockOpenModeProvider(OnlineClassicCodeBlock block, IIdentConsistencyManager identConsistencyManager)
      : base(block, identConsistencyManager)
    {
    }

    protected override IOpenMode DetermineOpenMode()
    {
      // Returning here skips base.DetermineOpenMode, so no CanOpen call is made for these
      // languages.
      if (this.IecplObject.Language == ProgrammingLanguage.BRIVOBEX)
      {
        return new DoNotOpen(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_BRIVOBEX_UNSUPPORTED_CLASSIC"));
      }
      if (this.IecplObject.Language == ProgrammingLanguage.GRAPH)
      {
        return new DoNotOpen(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_GRAPH_UNSUPPORTED_CLASSIC"));        
      }
      return base.DetermineOpenMode();
    }

    /// <summary>
    /// The language entry, when present, comes first in the list, ahead of the inherited online
    /// modes.
    /// </summary>
    protected override IEnumerable<IOpenMode> DetermineAllOpenModes()
    {
      if (this.IecplObject.Language == ProgrammingLanguage.BRIVOBEX)
      {
        yield return new DoNotOpen(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_BRIVOBEX_UNSUPPORTED_CLASSIC"));
      }
      else if (this.IecplObject.Language == ProgrammingLanguage.GRAPH)
      {
        yield return new DoNotOpen(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_GRAPH_UNSUPPORTED_CLASSIC"));        
      }

      IEnumerable<IOpenMode> openModes = base.DetermineAllOpenModes();
      foreach (IOpenMode openMode in openModes)
      {
        yield return openMode;
      }
    }
  }
}
