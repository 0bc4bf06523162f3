/*
 * String constants that identify three ProDiag services: the x-ref owners factory, the ident
 * manager update service and the supervisions comparator.
 */
namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
  public static class ProDiagPublicDlcIds
  {
    /// <summary>
    /// These are const, so their values are compiled into every assembly that references them;
    /// after a change, those assemblies must be rebuilt.
    /// </summary>
    public const string ProDiagXRefOwnersFactoryDlcId = "Siemens.Simatic.Lang.ProDiagSv.DOL.Consistency.ProDiagXRefOwnersFactory";
    public const string SupervisionContainerIdentManagerUpdateServiceDlcId = "Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionContainerIdentManagerUpdateService";
    public const string SupervisionsComparatorDlcId = "Siemens.Simatic.Lang.ProDiagSv.DOL.Fingerprint.SupervisionsComparator";
  }
}
