namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  /// <summary> This interface extends the generic IFeatureSet interface with ProDiag specific methods </summary>
  public interface IProDiagFeatureSet :
    IFeatureSet
  {
    /// <summary>
    /// Reports whether ProDiag can be used on the target behind this feature set.
    /// </summary>
    bool IsProDiagAvailableOnTarget();
  }
}
