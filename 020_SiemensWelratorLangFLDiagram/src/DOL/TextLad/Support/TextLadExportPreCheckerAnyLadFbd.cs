/*
 * Narrows the base pre-checker's language rules: the block may be any LAD or FBD variant or
 * STL-like, but the compile unit must itself be LAD or FBD.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Support
{
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;

  internal class TextLadExportPreCheckerAnyLadFbd : TextLadExportPreChecker
  {
    #region c'tors

    public TextLadExportPreCheckerAnyLadFbd(ICompileUnit compileUnit, ITextLadErrorLogger textLadErrorLogger) : base(compileUnit, textLadErrorLogger)
    {
    }

    #endregion

    #region protected methods

    /// <summary>
    /// Variant families are tested first; only other languages reach the exact-value switch, which
    /// falls through to false.
    /// </summary>
    protected override bool CheckIfBlockLanguageIsValidForTextLadExport()
    {
      if (BlockLanguage.IsAnyLAD() || BlockLanguage.IsAnyFBD())
        return true;
      switch (BlockLanguage)
      {
        case ProgrammingLanguage.STL:
        case (ProgrammingLanguage)301: // treated like an STL block for export
          return true;
      }

      return false; 
    }

    /// <summary>
    /// STL compile units are rejected here, unlike STL blocks.
    /// </summary>
    protected override bool CheckIfCompileUnitIsValidForExport()
    {
      return CompileUnitLanguage.IsAnyLAD() || CompileUnitLanguage.IsAnyFBD();
    }

    #endregion
  }
}
