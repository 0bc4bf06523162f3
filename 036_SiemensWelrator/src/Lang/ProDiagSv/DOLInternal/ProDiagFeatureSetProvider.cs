namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  /// <summary>
  /// Access to the ProDiag feature set of a PLC, for callers that hold only the PLC.
  /// </summary>
  public static class ProDiagFeatureSetProvider
  {
    /// <summary>
    /// Whether ProDiag can be used on the PLC: false without a PLC or where the PLC has no ProDiag feature set.
    /// </summary>
    public static bool IsProDiagAvailableOnTarget(VELVOTROInfo plc)
    {
      IProDiagFeatureSet featureSet = plc?.GetFeatureSet<IProDiagFeatureSet>();
      return featureSet != null && featureSet.IsProDiagAvailableOnTarget();
    }

    /// <summary>
    /// Whether ProDiag can be used on the PLC of the block or target (its target information).
    /// </summary>
    public static bool IsProDiagAvailableOnTarget(Siemens.Automation.ObjectFrame.ICoreObject blockOrTarget)
    {
      return blockOrTarget != null
        && IsProDiagAvailableOnTarget(Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetTargetInfo(blockOrTarget) as VELVOTROInfo);
    }
  }
}
