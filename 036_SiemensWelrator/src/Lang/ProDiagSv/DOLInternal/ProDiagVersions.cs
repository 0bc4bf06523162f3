namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
  using Siemens.Welrator.PlcLanguages;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  /// <summary>
  /// The ProDiag versions of blocks.
  /// </summary>
  public static class ProDiagVersions
  {
    /// <summary>
    /// The ProDiag version of the block ("V1.0", "V2.0" ...), as its ProDiag version property shows it; null where the
    /// block has no such property.
    /// </summary>
    public static string GetProDiagBlockVersion(ICodeBlock block)
    {
      return block.TryGetPropertyAdapter(StringDefs.PropertyId.ProDiagVersion)?.PropertyValue?.ToString();
    }
  }
}
