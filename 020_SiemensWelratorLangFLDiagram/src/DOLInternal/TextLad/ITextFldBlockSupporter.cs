namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad
{
  /// <summary>
  /// Supports text FLD generation for codeBlock at class level
  /// </summary>
  public interface ITextFldBlockSupporter
  {
    /// <summary>
    /// Returns false when the block text could not be generated.
    /// </summary>
    bool TryExport(out string fldBlockText);
  }
}
