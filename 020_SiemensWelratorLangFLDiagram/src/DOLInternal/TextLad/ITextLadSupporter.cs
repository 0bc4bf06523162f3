namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad
{
  /// <summary>
  /// Supports text LAD and text FBD generation for compileUnit.
  /// </summary>
  public interface ITextLadSupporter
  {
    /// <summary>
    /// The returned object carries the success flag and the messages; the text itself is given back
    /// through the out parameter.
    /// </summary>
    ITextLadErrorObject TryExport(out string textLad);
    /// <summary>
    /// The prefix is put in front of every line of the output; the two flags control operand coding
    /// and switching between LAD and FBD.
    /// </summary>
    ITextLadErrorObject TryExportAnyLadAndAnyFbd(bool useMostlyTiaOperandCoding, string textLadLinePrefix, bool switchBetweenLadAndFbd, out string textFLD);

  }
}
