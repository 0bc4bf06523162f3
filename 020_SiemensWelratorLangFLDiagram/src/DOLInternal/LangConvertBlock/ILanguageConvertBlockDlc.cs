/*
 * Creates language convert frames for a code block, in a plus and a classic variant. Only the
 * classic variant takes a callback that supplies the property adapter for the language string. It
 * also takes an STL comment handling choice, which defaults to None.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock
{
  internal interface ILanguageConvertBlockDlc
  {
    ILanguageConvertFrame GetNewPlusCodeBlockLanguageConvertFrame(ICodeBlock codeBlock, IFeedbackContext defaultFeedbackContext);
    ILanguageConvertFrame GetNewClassicCodeBlockLanguageConvertFrame(Func<IPropertyAdapterExtend> getPropertyAdapterForLanguageString, ICodeBlock codeBlock, IFeedbackContext defaultFeedbackContext, LoseingSTLCommentsBehavior loseingSTLCommentsBehavior = LoseingSTLCommentsBehavior.None);
  }
}
