/*
 * Creates a language convert frame scoped to a single compile unit rather than to a whole code
 * block.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertCompileUnit
{
  internal interface ILangConvertCompileUnitDlc
  {
    LangConvertBlock.ILanguageConvertFrame GetNewCompileUnitLanguageConvertFrame(ICompileUnit compileUnit);
  }
}
