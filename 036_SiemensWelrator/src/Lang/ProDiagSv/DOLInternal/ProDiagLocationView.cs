/*
 * Names the view that a ProDiag navigation targets; IProDiagGsrData.ProDiagLocationView returns
 * it.
 */
namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
  public enum ProDiagLocationView
  {
    /// <summary>
    /// 0 means no view; the views are numbered 1 to 6.
    /// </summary>
    None = 0,
    GlobalSupervisionTab = 1,
    BlockInstanceSupervisionTab = 2,
    BlockTypeSupervisionsPropertyPage = 3,
    BlockPropertyPage = 4,
    UdtInstanceSupervisionTab = 5,
    UdtTypeSupervisionTab = 6,
  }
}
