namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Fingerprint
{
  using Automation.ObjectFrame;
  using Siemens.Welrator.PlcLanguages.Fingerprints;

  /// <summary>
  /// Supplies the fingerprint data for a supervised user block together with its assigned
  /// supervisions, so a change to a supervision also changes the fingerprint.
  /// </summary>
  public interface IInternalSupervisionFingerprintDataSource
  {
    /// <summary>
    /// Bundles the fingerprints of an UF with all its assigned ProDiag supervisions together
    /// </summary>
    /// <param name="userBlockCoreObject">Supervised user block core object</param>
    /// <param name="dataSink">Fingerprint data sink</param>
    /// <returns>Result of the fingerprint data provider operation</returns>
    FingerprintDataProviderResult ProvideData(ICoreObject userBlockCoreObject, IFingerprintDataSink dataSink);
  }
}
