namespace Siemens.Welrator.Lang.ProDiagSv.DOL.Fingerprint
{
  using System;
  using Siemens.Automation.Basics;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
  using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Fingerprint;
  using Siemens.Welrator.PlcLanguages.Fingerprints;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  /// <summary>
  /// The supervision fingerprint data of a user block, under the id 011's supervision data source loads it by: the data
  /// of the supervisions assigned to the block, which its supervision container (036's SupervisionContainerExtensions)
  /// holds. A block without a container has no supervisions and adds no data; the data of a supervision is not in the tree.
  /// </summary>
  [DlcServiceId("Siemens.Welrator.Lang.ProDiagSv.DOL.Fingerprint.InternalSupervisionFingerprintDataSource")]
  internal sealed class InternalSupervisionFingerprintDataSource : DlcBase, IInternalSupervisionFingerprintDataSource
  {
    public FingerprintDataProviderResult ProvideData(ICoreObject userBlockCoreObject, IFingerprintDataSink dataSink)
    {
      if (userBlockCoreObject == null)
        throw new ArgumentNullException(nameof(userBlockCoreObject));
      if (userBlockCoreObject.GetBlockTypeSupervisionContainer() != null || userBlockCoreObject.GetUdtTypeSupervisionContainer() != null
          || userBlockCoreObject.GetBlockInstSupervisionContainer() != null)
        throw new NotSupportedException("The fingerprint data of a block's supervisions is not in the tree.");
      return new FingerprintDataProviderResult();
    }
  }
}
