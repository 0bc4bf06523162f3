namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  /// <summary>
  /// Reads the ProDiag feature set of a target.
  /// </summary>
  public static class ProDiagFeatureSetProvider
  {
    /// <summary>
    /// Whether ProDiag can be used on the given target: false without a target or without a ProDiag feature set.
    /// </summary>
    public static bool IsProDiagAvailableOnTarget(VELVOTROInfo plc)
    {
      IProDiagFeatureSet featureSet = plc?.GetFeatureSet<IProDiagFeatureSet>();
      return featureSet != null && featureSet.IsProDiagAvailableOnTarget();
    }
  }
}
