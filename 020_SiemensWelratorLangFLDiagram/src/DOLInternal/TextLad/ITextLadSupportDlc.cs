/*
 * Creates text export supporters: a text LAD supporter per compile unit and a text FLD supporter
 * per code block.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad
{
  internal interface ITextLadSupportDlc
  {
    ITextLadSupporter GetNewTextLadSupporter(ICompileUnit compileUnit);

    ITextFldBlockSupporter GetNewTextFldBlockSupporter(ICodeBlock codeBlock);
  }
}
